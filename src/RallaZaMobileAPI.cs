/*
 * Opens a server session through a chain of GET callbacks. Release builds first ask an IP provider
 * for the server address, while debug builds use the configured debug URL. Both then send HELLO,
 * answer the returned challenge, and mark the session open when the server replies WELCOME. Each
 * reply is parsed by QueryStringParser.Init, which clears the previous parameters, so every
 * handler reads only its own response. A failed step just ends the chain, leaving sessionOpened
 * false.
 */
using UnityEngine;
using System.Collections;

public class RallaZaMobileAPI : MonoBehaviour 
{
    public delegate void OnGetUserData(bool success, string typeStatus, string stringJSON);
    public OnGetUserData onGetUserData;

    public delegate void OnGetTaxService(bool success, string taxService, int limitTax);
    public OnGetTaxService onGetTaxService;

    public delegate void OnSendSMSConfirmation(bool success, string code);
    public OnSendSMSConfirmation onSendSMSConfirmation;

    public delegate void OnSendSMSConfirmationCode(bool success);
    public OnSendSMSConfirmationCode onSendSMSConfirmationCode;

    public delegate void OnSendRechargeDataDone(bool success, string barcodeLine, string barcodeDate);
    public OnSendRechargeDataDone onSendRechargeDataDone;

    public static ArrayList arrayOfFiles = new ArrayList();

    public delegate void GetResponse(string response);
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static RallaZaMobileAPI Instance;
    public static string urlFirstServer = string.Empty;

    private bool sessionOpened = false;

    private WWW www;                                                                        // [Estrutura WWW de requisições]

    void  Awake()
    {
        Instance = this;
    }

    void Start()
    {
        urlFirstServer = string.Empty;

        if(!Debug.isDebugBuild)
            GetApplicationAddress();
        else
        {
            urlFirstServer      = PlatformConfig.urlDebugBase + "/" + PlatformConfig.urlService;
            OpenSession();
        }
    }

    #region OPEN_SESSION
    private void GetApplicationAddress()
    {
        RallaZaAPI.GetAPI().Get(PlatformConfig.urlBase + "/WebIpProvider/ServLet?ACTION=IPREQUEST&APP_NAME=" + PlatformConfig.applicationNameID, OnGetApplicationAddress);
    }
    
    private void OnGetApplicationAddress(string response)
    {
        QueryStringParser.Init(response.Trim());

        // A missing STATUS reads as an empty string and counts as failure, in which case no
        // session is attempted.
        if(QueryStringParser.GetString("STATUS") == "SUCCESS")
        {
            urlFirstServer      = QueryStringParser.GetString("ADDRESS") + "/" + PlatformConfig.urlService;

            OpenSession();
        }
    }

    public void OpenSession()
    {
        // The flag is only set on WELCOME, so calls made while the handshake is still running send
        // another HELLO.
        if(!sessionOpened)
            SendHello();
    }
    
    private void SendHello()
    {
        string url = ProtocalCommand.HELLO.Replace("#GAME_ID#", PlatformConfig.applicationNameID);

        RallaZaAPI.GetAPI().Get(url, OnSendHello);
    }
       
    private void OnSendHello(string response)
    {
        QueryStringParser.Init(response.Trim());
        if(QueryStringParser.GetString("STATUS") == "SUCCESS")
        {
            // RallaZaAPI.ResponseAuthentication turns the MESSAGE value into the challenge answer,
            // which is then substituted into the CHALLENGER command.
            string challenger = RallaZaAPI.ResponseAuthentication(QueryStringParser.GetString("MESSAGE"));

            Challenge(challenger);
        }
    }
    
    private void Challenge(string challenger)
    {
        string url          = ProtocalCommand.CHALLENGER.Replace("#CHALLENGER#", challenger);

        RallaZaAPI.GetAPI().Get(url, OnChallenge);
    }
      
    private void OnChallenge(string response)
    {
        QueryStringParser.Init(response.Trim());
        // The session opens only when STATUS is SUCCESS and MESSAGE is WELCOME.
        if(QueryStringParser.GetString("STATUS") == "SUCCESS" && QueryStringParser.GetString("MESSAGE") == "WELCOME")
        {
            sessionOpened       = true;

            Debug.Log("===========Session Opened===========");
        }
    }
    #endregion
}
