using UnityEngine;
using UnityEngine.UI;

public class PanelLoginCtrl : MonoBehaviour {

	public Button buttonLogin;
	public InputField IFLogin;
	public InputField IFPassword;
	
	void Start () {
		// Loads the user data a quarter second after Start rather than at once.
		Invoke("InitFields", 0.25f);
	}

	void InitFields()
	{
		UserInfo.getUserInfo().load();
		// The password is not stored, so only the login is filled in.
		IFLogin.text = UserInfo.getUserInfo().login;
	}

	public void FixedUpdate () {
	}

	public void onButtonLoginClicked()
	{
		// Loads first so that saving keeps the other profile fields. The credentials are taken as
		// typed, with no check; only the login is stored.
		UserInfo.getUserInfo().load();
		UserInfo.getUserInfo().login = IFLogin.text;
		UserInfo.getUserInfo().password = IFPassword.text;
		UserInfo.getUserInfo().save();
		PanelManager.showPanel("PanelMenuAction");
	}
}
