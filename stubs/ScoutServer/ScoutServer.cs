// Stand-in for the scouting server (WebIpProvider and WebScoService servlets): a small HTTP server on loopback.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class ScoutServer : IDisposable
{
    private class Sessao { public string gameId, challenge; public bool autenticada; }
    private class Assinatura { public string productId; public DateTime expira; }

    // Parameters named by each action's template in ProtocalCommand.
    private static readonly Dictionary<string, string[]> parametrosAcao = new Dictionary<string, string[]>
    {
        { "SET_USER", new[] { "SESSION_ID", "USER_ID", "LANGUAGE_ID", "EMAIL_ID", "USER_NOME", "SCOUT_VERSION" } },
        { "SET_ENABLE_SUBSCRIPTION", new[] { "SESSION_ID", "USER_ID", "PACKAGE_ID", "PRODUCT_ID", "TOKEN_ID", "LANGUAGE_ID", "SCOUT_VERSION" } },
        { "SET_ENABLE_SUBSCRIPTION_APPLE", new[] { "SESSION_ID", "USER_ID", "PACKAGE_ID", "PRODUCT_ID", "TOKEN_SIZE", "LANGUAGE_ID", "SCOUT_VERSION" } },
        { "GET_VALIDATE_SUBSCRIPTION", new[] { "SESSION_ID", "USER_ID", "LANGUAGE_ID", "SCOUT_VERSION" } },
    };

    private readonly HttpListener listener = new HttpListener();
    private readonly ConcurrentDictionary<string, Sessao> sessoes = new ConcurrentDictionary<string, Sessao>();
    private readonly ConcurrentDictionary<string, Assinatura> assinaturas = new ConcurrentDictionary<string, Assinatura>();

    public string Address { get; }
    public IDictionary<string, Dictionary<string, string>> Users { get; } = new ConcurrentDictionary<string, Dictionary<string, string>>();

    public ScoutServer(int port = 0)
    {
        if (port == 0)
        {
            TcpListener livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            port = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
        }
        Address = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Address + "/");
    }

    public void Start()
    {
        listener.Start();
        new Thread(Laco) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }

    private void Laco()
    {
        while (true)
        {
            HttpListenerContext contexto;
            try { contexto = listener.GetContext(); }
            catch (Exception) { return; }   // listener stopped
            Atender(contexto);
        }
    }

    private void Atender(HttpListenerContext contexto)
    {
        HttpListenerRequest pedido = contexto.Request;
        HttpListenerResponse resposta = contexto.Response;
        Dictionary<string, string> parametros = LerParametros(pedido.RawUrl);
        string texto;
        if (pedido.Url.AbsolutePath == "/WebIpProvider/ServLet" && Param(parametros, "ACTION") == "IPREQUEST")
            texto = Param(parametros, "APP_NAME") != "" ? "STATUS=SUCCESS&ADDRESS=" + Address : "STATUS=FAIL&MESSAGE=APP_NAME";
        else if (pedido.Url.AbsolutePath == "/WebScoService/ServLet")
            texto = Servico(pedido, resposta, parametros);
        else
            texto = "STATUS=FAIL&MESSAGE=UNKNOWN_ACTION";

        byte[] corpo = Encoding.UTF8.GetBytes(texto);
        resposta.ContentType = "text/plain; charset=utf-8";
        resposta.ContentLength64 = corpo.Length;
        resposta.OutputStream.Write(corpo, 0, corpo.Length);
        resposta.Close();
    }

    private string Servico(HttpListenerRequest pedido, HttpListenerResponse resposta, Dictionary<string, string> parametros)
    {
        string acao = Param(parametros, "ACTION");
        Cookie cookie = pedido.Cookies["JSESSIONID"];
        Sessao sessao = null;
        if (cookie != null)
            sessoes.TryGetValue(cookie.Value, out sessao);

        if (acao == "HELLO")
        {
            if (Param(parametros, "GAME_ID") == "")
                return "STATUS=FAIL&MESSAGE=MISSING_GAME_ID";
            string id = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
            sessoes[id] = new Sessao { gameId = parametros["GAME_ID"], challenge = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16)) };
            resposta.AppendHeader("Set-Cookie", "JSESSIONID=" + id + "; Path=/");
            return "STATUS=SUCCESS&MESSAGE=" + sessoes[id].challenge;
        }
        if (acao == "AUTHENTICATION")
        {
            if (sessao == null)
                return "STATUS=FAIL&MESSAGE=DENIED";
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(sessao.challenge + sessao.gameId));
            sessao.autenticada = Param(parametros, "CHALLENGER") == Convert.ToHexStringLower(hash);
            return sessao.autenticada ? "STATUS=SUCCESS&MESSAGE=WELCOME" : "STATUS=FAIL&MESSAGE=DENIED";
        }
        if (sessao == null || !sessao.autenticada || cookie.Value != Param(parametros, "SESSION_ID"))
            return "STATUS=FAIL&MESSAGE=SESSION";
        if (!parametrosAcao.ContainsKey(acao))
            return "STATUS=FAIL&MESSAGE=UNKNOWN_ACTION";
        foreach (string nome in parametrosAcao[acao])
            if (Param(parametros, nome) == "")
                return "STATUS=FAIL&MESSAGE=MISSING_" + nome;

        string usuario = parametros["USER_ID"];
        switch (acao)
        {
            case "SET_USER":
                Users[usuario] = parametros;
                return "STATUS=SUCCESS";
            case "SET_ENABLE_SUBSCRIPTION":
                return Registrar(usuario, parametros["PRODUCT_ID"]);
            case "SET_ENABLE_SUBSCRIPTION_APPLE":
                MemoryStream recibo = new MemoryStream();
                pedido.InputStream.CopyTo(recibo);
                if (recibo.Length == 0 || parametros["TOKEN_SIZE"] != recibo.Length.ToString())
                    return "STATUS=FAIL&MESSAGE=TOKEN_SIZE";
                return Registrar(usuario, parametros["PRODUCT_ID"]);
            default:   // GET_VALIDATE_SUBSCRIPTION
                Assinatura assinatura;
                if (!assinaturas.TryGetValue(usuario, out assinatura) || assinatura.expira <= DateTime.UtcNow)
                    return "STATUS=FAIL&MESSAGE=NO_SUBSCRIPTION";
                int dias = (int)(assinatura.expira - DateTime.UtcNow).TotalDays;
                return "STATUS=SUCCESS&PRODUCT_ID=" + assinatura.productId + "&AVAILABLE_DAYS=" + dias;
        }
    }

    private string Registrar(string usuario, string produto)
    {
        assinaturas[usuario] = new Assinatura { productId = produto, expira = DateTime.UtcNow.AddDays(30) };
        return "STATUS=SUCCESS";
    }

    // Splits the query of the raw url on '&' and '=', percent-decoding names and values.
    private static Dictionary<string, string> LerParametros(string url)
    {
        Dictionary<string, string> parametros = new Dictionary<string, string>();
        int inicio = url.IndexOf('?');
        if (inicio < 0)
            return parametros;
        foreach (string par in url.Substring(inicio + 1).Split('&'))
        {
            int igual = par.IndexOf('=');
            if (igual > 0)
                parametros[Uri.UnescapeDataString(par.Substring(0, igual))] = Uri.UnescapeDataString(par.Substring(igual + 1));
        }
        return parametros;
    }

    private static string Param(Dictionary<string, string> parametros, string nome)
    {
        string valor;
        return parametros.TryGetValue(nome, out valor) ? valor : "";
    }

    public static void Main(string[] args)
    {
        string porta = Environment.GetEnvironmentVariable("SCOUT_SERVER_PORT");
        ScoutServer servidor = new ScoutServer(string.IsNullOrEmpty(porta) ? 8085 : int.Parse(porta));
        servidor.Start();
        Console.Error.WriteLine("ScoutServer listening on " + servidor.Address);
        Thread.Sleep(Timeout.Infinite);
    }
}
