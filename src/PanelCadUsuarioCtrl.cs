/*
 * Edits the user's name, email and mobile number. On enable, the stored profile is reloaded into
 * the fields. Saving writes the fields back to UserInfo, stores them locally and then sends a
 * SET_USER command built from a template to the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCadUsuarioCtrl : MonoBehaviour {

	public InputField nome;
	public InputField eMail;
	public InputField celular;
	
	void OnEnable()
	{
		if(nome != null && eMail != null && celular != null)
		{
			UserInfo.getUserInfo().load();
			nome.text = UserInfo.getUserInfo().fullName;
			eMail.text = UserInfo.getUserInfo().email;
			celular.text = UserInfo.getUserInfo().celular;
		}
	}

	public void OnButtonBackClicked()
	{
		PanelManager.showPanel("PanelMenuAction");
	}

	public void onButtonGravarClicked()
	{
		UserInfo.getUserInfo().fullName = nome.text;
		UserInfo.getUserInfo().email = eMail.text;
		UserInfo.getUserInfo().celular = celular.text;
		// The local save comes before the request, so the edits stay stored even when the server
		// call fails.
		UserInfo.getUserInfo().save();
		// Each placeholder in the template is replaced in turn with session, device, language,
		// email, name and app version.
		var strcommand = ProtocalCommand.SET_USER;
		strcommand = strcommand.Replace("#SESSION_ID#", RallaZaAPI.sessionId);
		strcommand = strcommand.Replace("#USER_ID#", SystemInfo.deviceUniqueIdentifier);
		strcommand = strcommand.Replace("#LANGUAGE_ID#", Application.systemLanguage.ToString());
		strcommand = strcommand.Replace("#EMAIL_ID#", UserInfo.getUserInfo().email);
		strcommand = strcommand.Replace("#USER_NOME#", UserInfo.getUserInfo().fullName);
		strcommand = strcommand.Replace("#SCOUT_VERSION#", PlatformConfig.applicationVersion);
		PanelLoadingController.Show();
		RallaZaAPI.GetAPI().Get(strcommand, (response) => {
			PanelLoadingController.Hide();
			QueryStringParser.Init(response);
			// Only a STATUS of exactly "SUCCESS" counts as success; any other value or a missing
			// field shows the failure message.
			if(QueryStringParser.GetString("STATUS") == "SUCCESS"){
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_USUARIO_CADASTRADO"), LocalizationManager.GetText("MSG_OK"));
			}else{
				MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_USUARIO_NAO_CADASTRADO"), LocalizationManager.GetText("MSG_OK"));
			}
		});
	}
}
