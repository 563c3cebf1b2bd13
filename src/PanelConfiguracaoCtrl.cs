/*
 * Edits 72 pairs of technique name and description held by ChuteDescricao. The pairs are copied
 * into two InputField arrays on enable and copied back on save, and the tab buttons show one panel
 * at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelConfiguracaoCtrl : MonoBehaviour {

	public InputField[] tecnica;
	public InputField[] descricao;
	public GameObject[] paneis;
	private int indiceAba = 0;

	private void carregar()
	{
		// Both arrays need at least 72 fields each, or the loop goes out of range.
		for(int ind=0; ind<72; ind++)
		{
			tecnica[ind].text = ChuteDescricao.getChuteDescricao().tecnica[ind];
			descricao[ind].text = ChuteDescricao.getChuteDescricao().descricao[ind];
		}
	}

	private void descarregar()
	{
		for(int ind=0; ind<72; ind++)
		{
			ChuteDescricao.getChuteDescricao().tecnica[ind] = tecnica[ind].text;
			ChuteDescricao.getChuteDescricao().descricao[ind] = descricao[ind].text;
		}
	}

	void OnEnable()
	{
		ChuteDescricao.getChuteDescricao().load();
		carregar();
	}

	public void onButtonBackClicked()
	{
		PanelManager.showPanel("PanelMenuAction");
	}

	public void onButtonAbaClicked(int indice)
	{
		for(int ind=0; ind<paneis.Length; ind++)
		{
			paneis[ind].gameObject.SetActive(indice == ind);
		}
	}

	public void onButtonProximoClicked()
	{
		// The index is raised before use: starting at 0, clicks show panels 1 to 5, then the reset
		// to -1 makes the next click show panel 0.
		onButtonAbaClicked(indiceAba+=1);
		if(indiceAba == 5)
		{
			indiceAba = -1;
		}
	}

	public void onButtonGravarClicked()
	{
		descarregar();
		ChuteDescricao.getChuteDescricao().save();
		MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_CONFIGURACAO_GRAVA"), LocalizationManager.GetText("MSG_OK"));
	}

	public void onButtonLimparClicked()
	{
		// Clears only the fields; the stored texts change only when the user saves.
		for(int ind=0; ind<tecnica.Length; ind++)
		{
			tecnica[ind].text = string.Empty;
			descricao[ind].text = string.Empty;
		}
	}

	public void onButtonResetarClicked()
	{
		// The stored data is cleared first and then copied back into the fields.
		ChuteDescricao.getChuteDescricao().clearData();
		carregar();
	}
}
