/*
 * Browses UserInfo's event list by a private index, copying the name, level and year of the
 * current event into three input fields. The same fields are the source for adding an event, which
 * is capped by VersionControler, and for deleting one. A deletion also removes every competition
 * entry whose event name equals the typed name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel that shows the saved events one at a time and lets the user add or delete them.
/// </summary>
public class PanelCadastroCtrl : MonoBehaviour {

	public InputField nomeEvento;
	public InputField nivelEvento;
	public InputField anoEvento;
	private int indiceEventoAtual = 0;
	
	void OnEnable()
	{
		// Each time the panel opens, browsing starts again at the first event.
		indiceEventoAtual = 0;
		// If any field is unassigned, nothing loads; with an empty list, the fields keep whatever
		// text they had.
		if(nomeEvento != null && nivelEvento != null && anoEvento != null)
		{
			var eventos = UserInfo.getUserInfo().eventos;
			if(eventos.Count > 0)
			{
				nomeEvento.text = eventos[0].eventName;
				nivelEvento.text = eventos[0].eventLevel;
				anoEvento.text = eventos[0].ano+"";
			}
		}
	}

	public void OnButtonBackClicked()
	{
		PanelManager.showPanel("PanelMenuAction");
	}

	public void onButtonNextEvent()
	{
		// The index is bumped before the bounds check; when it runs past the end it is pulled back
		// to the last event, or to 0 on an empty list.
		indiceEventoAtual++;
		if(nomeEvento != null && nivelEvento != null && anoEvento != null)
		{
			var eventos = UserInfo.getUserInfo().eventos;
			if(eventos.Count > indiceEventoAtual)
			{
				nomeEvento.text = eventos[indiceEventoAtual].eventName;
				nivelEvento.text = eventos[indiceEventoAtual].eventLevel;
				anoEvento.text = eventos[indiceEventoAtual].ano+"";
			}else{
				indiceEventoAtual = System.Math.Max(eventos.Count-1, 0);
			}
		}
	}

	public void onButtonPreviusEvent()
	{
		// The index stops at 0, so on the first event this button shows it again.
		if(indiceEventoAtual > 0)
		{
			indiceEventoAtual--;
		}
		if(nomeEvento != null && nivelEvento != null && anoEvento != null)
		{
			var eventos = UserInfo.getUserInfo().eventos;
			if(eventos.Count > indiceEventoAtual)
			{
				nomeEvento.text = eventos[indiceEventoAtual].eventName;
				nivelEvento.text = eventos[indiceEventoAtual].eventLevel;
				anoEvento.text = eventos[indiceEventoAtual].ano+"";
			}
		}
	}

	public void onButtonGravarEventoClicked()
	{
		// The cap is checked first: with a cap of 5 and 5 events, only the purchase message
		// appears.
		if(UserInfo.getUserInfo().eventos.Count < VersionControler.totalCadastroEventos())
		{
			var iAno = 0;
			// Text that is not a number stores the year as 0.
			int.TryParse(anoEvento.text, out iAno);
			if(UserInfo.getUserInfo().setEvento(nomeEvento.text, nivelEvento.text, iAno))
			{
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_EVENTO_CADASTRADO_SUCESSO"), LocalizationManager.GetText("MSG_OK"));
			}else{
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_EVENTO_JA_CADASTRADO"), LocalizationManager.GetText("MSG_OK"));
			}
		}else{
			VersionControler.messageCompra();
		}
	}

	public void onButtonDeletarEventoClicked()
	{
		// apagaEvento is handed to the dialog as its callback.
		MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_CONFIRMA_APAGAR_EVENTOS"), LocalizationManager.GetText("MSG_OK"), LocalizationManager.GetText("MSG_CANCEL"), apagaEvento);
	}

	/// <summary>
	/// Matches on the text now in the name field, not on the browsing index, so a typed name can be
	/// deleted without browsing to it.
	/// </summary>
	private void apagaEvento(object data)
	{
		var eventos = UserInfo.getUserInfo().eventos;
		for(int ind=0; ind<eventos.Count; ind++)
		{
			if(eventos[ind].eventName == nomeEvento.text)
			{
				UserInfo.getUserInfo().eventos.Remove(eventos[ind]);
				var competicoes = UserInfo.getUserInfo().competicao;
				// Walks backward, so removing an entry skips none.
				for(int ind2 = competicoes.Count - 1; ind2 >= 0; ind2--)
				{
					if(competicoes[ind2].nomeEvento == nomeEvento.text)
					{
						UserInfo.getUserInfo().competicao.Remove(competicoes[ind2]);
					}
				}
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_APAGAR_EVENTOS_SUCESSO"), LocalizationManager.GetText("MSG_OK"));
				// Returning stops after the first match, so later events with the same name stay
				// in the list.
				return;
			}
		}
		// Reached only when no event name equals the text in the field.
		MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_EVENTOS_NAO_ENCONTRADO"), LocalizationManager.GetText("MSG_OK"));
	}
}
