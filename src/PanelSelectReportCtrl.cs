using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Report of a saved fight: the counts per technique and per time interval, for one round or all (0).
/// </summary>
public class PanelSelectReportCtrl : MonoBehaviour {

	public Dropdown competicaoDd;
	public InputField roundRelatorio;
	public Text relatorio;

	private const int INTERVALO_SEGUNDOS = 30;

	void OnEnable()
	{
		competicaoDd.ClearOptions();
		competicaoDd.AddOptions(UserInfo.getUserInfo().getListNomeDataCompeticao());
		roundRelatorio.text = "0";
		relatorio.text = string.Empty;
	}

	public void onButtonBackClicked()
	{
		PanelManager.showPanel("PanelMenuAction");
	}

	public void onButtonGerarClicked()
	{
		if(competicaoDd.options.Count == 0)
		{
			return;
		}
		CompeticaoInfo comp = null;
		foreach(CompeticaoInfo item in UserInfo.getUserInfo().competicao)
		{
			if(item.nome + " " + item.data == competicaoDd.options[competicaoDd.value].text)
			{
				comp = item;
			}
		}
		int round = 0;
		int.TryParse(roundRelatorio.text, out round);

		// The labels are the slot codes of the mode the fight was logged in; getDescricao gives them for the
		// individual mode.
		int inicio = ChuteDescricao.POS_CHUTE_ATAQUE;
		if(comp.tipo == "PanelLuta")
		{
			inicio = ChuteDescricao.POS_CHUTE_LUTA;
		}else if(comp.tipo == "PanelArbitro"){
			inicio = ChuteDescricao.POS_CHUTE_ARBITRO;
		}
		int[] pontos = comp.getPontosTipo(round, -1, 0);
		int[] tecnicas = comp.getPontosTipo(round, -1, 1);
		int[] faltas = comp.getPontosTipo(round, -1, 2);
		string[] descricao = comp.getDescricao();
		string s = string.Empty;
		for(int i = 0; i < pontos.Length; i++)
		{
			if(pontos[i] + tecnicas[i] + faltas[i] > 0)
			{
				string nome = descricao[i] ?? ChuteDescricao.getChuteDescricao().tecnica[inicio + i];
				s += nome + ": " + contagem(pontos[i], tecnicas[i], faltas[i]) + '\n';
			}
		}

		// The time line needs the fight's starting time, which is set when the fight starts.
		if(comp.timeFull != string.Empty)
		{
			string[] intervalos = comp.getTotalPontosIntervalo(round, -1, INTERVALO_SEGUNDOS);
			for(int i = 0; i < intervalos.Length; i++)
			{
				if(comp.getPontos()[i] + comp.getTecnicas()[i] + comp.getFaltas()[i] > 0)
				{
					s += LocalizationManager.GetText("MSG_INTERVALO") + intervalos[i] + ": " + contagem(comp.getPontos()[i], comp.getTecnicas()[i], comp.getFaltas()[i]) + '\n';
				}
			}
		}
		relatorio.text = s;
	}

	private string contagem(int pontos, int tecnicas, int faltas)
	{
		return LocalizationManager.GetText("MSG_PONTOS") + pontos + ", " + LocalizationManager.GetText("MSG_TECNICAS") + tecnicas + ", " + LocalizationManager.GetText("MSG_FALTAS") + faltas;
	}
}
