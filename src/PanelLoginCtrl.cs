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
	}

	public void FixedUpdate () {
	}

	public void onButtonLoginClicked()
	{
		// Loads first so that saving keeps the other profile fields. The credentials are stored as
		// typed, with no check.
		UserInfo.getUserInfo().load();
		UserInfo.getUserInfo().login = IFLogin.text;
		UserInfo.getUserInfo().password = IFPassword.text;
		UserInfo.getUserInfo().save();
		PanelManager.showPanel("PanelMenuAction");
	}
}
