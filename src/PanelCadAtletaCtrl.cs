/*
 * Shows the user's stored athletes one at a time in input fields and lets the user step through
 * them, save a new athlete from the fields, or delete one. A private index into UserInfo's athlete
 * list drives browsing and loading, and the static GetAtletaAtual also reads it through the
 * instance kept from Awake. Each athlete's photo is read from PlayerPrefs as base64 image bytes
 * under a key built from its id. Opening the capture panel subscribes to its photo event, and the
 * handler unsubscribes and reloads the current athlete.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class PanelCadAtletaCtrl : MonoBehaviour {

	public InputField nomeAtleta;
	public InputField dtNascto;
	public InputField peso;
	public InputField categoria;
	public Sprite defaultPicture;
	public Image fotoAtleta;
	public Text pontuacao;
	public PanelCapturePhotoController panelCaptura;
	private int indiceAtletaAtual = 0;
	/// <summary>
	/// Set in Awake, so GetAtletaAtual needs an awakened panel and reads whichever instance awoke
	/// last.
	/// </summary>
	private static PanelCadAtletaCtrl instance;
	
	void Awake () {
		instance = this;
	}

	void OnEnable()
	{
		indiceAtletaAtual = 0;
		if(nomeAtleta != null && dtNascto != null && peso != null && categoria != null)
		{
			var atletas = UserInfo.getUserInfo().atletas;
			if(atletas.Count > indiceAtletaAtual)
			{
				LoadAtleta();
			}
		}
	}

	/// <summary>
	/// Does no range check of its own, so callers need a non-empty list and a current index inside
	/// it.
	/// </summary>
	public static AtletaInfo GetAtletaAtual()
	{
		var atletas = UserInfo.getUserInfo().atletas;
		return atletas[instance.indiceAtletaAtual];
	}

	public void OnButtonBackClicked()
	{
		PanelManager.showPanel("PanelMenuAction");
	}
	public void OnButtonCapturaFotoClicked()
	{
		panelCaptura.gameObject.SetActive(true);
		// The handler removes itself on the first capture, so each click wires up one reload.
		panelCaptura.onPhotoCaptured += OnPhotoCaptured;
	}

	void OnPhotoCaptured()
	{
		panelCaptura.onPhotoCaptured -= OnPhotoCaptured;
		LoadAtleta();
	}

	private void LoadAtleta()
	{
		var atletas = UserInfo.getUserInfo().atletas;
		nomeAtleta.text = atletas[indiceAtletaAtual].name;
		dtNascto.text = atletas[indiceAtletaAtual].dtNascto;
		// The weight is turned into text by concatenation, using the number's default string form.
		peso.text = atletas[indiceAtletaAtual].peso+"";
		categoria.text = atletas[indiceAtletaAtual].categoria;
		
		// With id 7 the key is "PHOTO_7"; a missing key gives an empty string and so the default
		// picture.
		string base64Str = PlayerPrefs.GetString("PHOTO_"+atletas[indiceAtletaAtual].id);
		if(!string.IsNullOrEmpty(base64Str))
		{
			// The 1x1 size is only a starting size, because LoadImage resizes the texture to the
			// decoded image; the sprite covers the whole texture with a centred pivot.
			Texture2D tex = new Texture2D(1, 1);
			tex.LoadImage(Convert.FromBase64String(base64Str));
			fotoAtleta.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}	
		else{
			fotoAtleta.sprite = defaultPicture;
		}
	}
	
	/// <summary>
	/// Unlike the previous button, hitting the end leaves the fields unchanged: with 3 athletes at
	/// index 2, the index goes to 3, fails the check and returns to 2.
	/// </summary>
	public void onButtonNextAtleta()
	{
		indiceAtletaAtual++;
		if(nomeAtleta != null && categoria != null && peso != null && dtNascto != null)
		{
			if(UserInfo.getUserInfo().atletas.Count > indiceAtletaAtual)
			{
				LoadAtleta();
			}else{
				// An index past the end is pulled back to the last athlete, or to 0 on an empty list.
				indiceAtletaAtual = Math.Max(UserInfo.getUserInfo().atletas.Count-1, 0);
			}
		}
	}
	
	/// <summary>
	/// The index stops at 0, so pressing this on the first athlete just reloads it.
	/// </summary>
	public void onButtonPreviusAtleta()
	{
		if(indiceAtletaAtual > 0)
		{
			indiceAtletaAtual--;
		}
		if(nomeAtleta != null && categoria != null && peso != null && dtNascto != null)
		{
			if(UserInfo.getUserInfo().atletas.Count > indiceAtletaAtual)
			{
				LoadAtleta();
			}
		}
	}
	
	public void onButtonGravarAtletaClicked()
	{
		// The cap is checked before any parsing: with a cap of 3 and 3 athletes, only the purchase
		// message appears and nothing is stored.
		if(UserInfo.getUserInfo().atletas.Count < VersionControler.totalCadastroAtleta())
		{
			var iPeso = 0.0;
			// Text that is not a number leaves the weight at 0 rather than blocking the save.
			double.TryParse(peso.text, out iPeso);
			if(UserInfo.getUserInfo().setAtleta(nomeAtleta.text, dtNascto.text, iPeso, categoria.text))
			{
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_ATLETA_CADASTRADO_SUCESSO"), LocalizationManager.GetText("MSG_OK"));
			}else{
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_ATLETA_JA_CADASTRADO"), LocalizationManager.GetText("MSG_OK"));
			}
		}else{
			VersionControler.messageCompra();
		}
	}
	
	public void onButtonDeletarAtletaClicked()
	{
		// apagaAtleta is handed to the dialog as its callback.
		MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_CONFIRMA_APAGAR_ATLETAS"), LocalizationManager.GetText("MSG_OK"), LocalizationManager.GetText("MSG_CANCEL"), apagaAtleta);
	}
	
	/// <summary>
	/// Removes the first athlete whose name matches, its photo, then the competitions with that name.
	/// </summary>
	private void apagaAtleta(object data)
	{
		var atletas = UserInfo.getUserInfo().atletas;
		for(int ind=0; ind<atletas.Count; ind++)
		{
			if(atletas[ind].name == nomeAtleta.text)
			{
				PlayerPrefs.DeleteKey("PHOTO_"+atletas[ind].id);
				UserInfo.getUserInfo().atletas.Remove(atletas[ind]);
				var competicoes = UserInfo.getUserInfo().competicao;
				// Walks backward so that removing an entry skips none.
				for(int ind2 = competicoes.Count - 1; ind2 >= 0; ind2--)
				{
					if(competicoes[ind2].nome == nomeAtleta.text)
					{
						UserInfo.getUserInfo().competicao.Remove(competicoes[ind2]);
					}
				}
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_APAGAR_ATLETAS_SUCESSO"), LocalizationManager.GetText("MSG_OK"));
				// Returning right after the removal keeps the outer loop from running on the
				// shortened list; later athletes with the same name stay.
				return;
			}
		}
		// Reached only when no athlete's name equals the text in the name field.
		MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_ATLETAS_NAO_ENCONTRADO"), LocalizationManager.GetText("MSG_OK"));
	}
}
