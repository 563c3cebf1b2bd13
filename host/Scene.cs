// The start: it does the host's part that Unity would do. It builds the scene in code, activates it, runs the
// frame loop, carries out typed commands and prints what a person would see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's scene keeps the names of the objects a command can reach, builds every panel in code
/// under an inactive root, and turns typed commands into the calls a tap or an edit would make. A
/// command names a registered object and one of its script's public members, so the object names
/// and field assignments made here are the words every command uses.
/// </summary>
public class Scene
{
    /// <summary>
    /// Holds the objects made through Add, by name. Children made by Node, Label, Btn and Field are
    /// not entered, so only Add's objects can start a command target. Owner also uses this set to
    /// decide which script a button belongs to, and a repeated name replaces the earlier entry.
    /// </summary>
    private readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// The parent of every object built, kept inactive while Create fills in the public fields.
    /// </summary>
    private GameObject root;

    /// <summary>Settings (environment) point the server at this machine.</summary>
    public static Scene Build()
    {
        // Each variable is read once here; without SCOUT_URL_BASE a default server base is used.
        string server = Environment.GetEnvironmentVariable("SCOUT_URL_BASE") ?? "http://127.0.0.1:8085";
        PlatformConfig.urlBase = server;
        // When its own variable is absent, the debug base falls back to the same value as the main
        // base.
        PlatformConfig.urlDebugBase = Environment.GetEnvironmentVariable("SCOUT_URL_DEBUG_BASE") ?? server;
        Scene scene = new Scene();
        // Create runs while root is inactive, so, as in Unity, no component added under it wakes
        // until root is activated just below. At that point every active object wakes with all its
        // references already set.
        scene.Create();
        scene.root.SetActive(true);
        // One second of frames runs, with up to a second of real sleep, before the first screen is
        // printed, so start-up work done over frames has already happened.
        Pass(1f);
        return scene;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name that Add never registered.
    /// </summary>
    public GameObject this[string name] { get { return objects[name]; } }

    private void Create()
    {
        root = new GameObject("Scene");
        root.SetActive(false);
        Transform r = root.transform;

        // Localization files are read from the Data folder beside the program, so a missing file
        // throws while the scene is being built.
        LocalizationManager localization = Add<LocalizationManager>(r, "LocalizationManager");
        localization.listOfLocalizationFiles = new TextAsset[] { Data("Localization/en.json"), Data("Localization/pt.json") };
        localization.listOfTextNod = new ListOfTextNod();
        Add<InAppManager>(r, "InAppManager").textAssetProductCatalog = Data("ProductCatalog.json");
        Add<RallaZaAPI>(r, "RallaZaAPI");
        Add<RallaZaMobileAPI>(r, "RallaZaMobileAPI");

        // The loading and dialog overlays each keep their visible content in a first child that
        // starts inactive; Screen checks that child to know whether the overlay is open.
        PanelLoadingController loading = Add<PanelLoadingController>(r, "PanelLoading");
        loading.panelLoading = Node(loading.transform, "Loading", false);
        Label(loading.panelLoading.transform, "spinner", "*").gameObject.AddComponent<RotateGameObject>().axisSpeed = new Vector3(0, 0, -180);

        MessageDialogCreator dialog = Add<MessageDialogCreator>(r, "MessageDialog");
        dialog.panelDialog = Node(dialog.transform, "Dialog", false);
        dialog.title = Label(dialog.panelDialog.transform, "title", "");
        dialog.message = Label(dialog.panelDialog.transform, "message", "");
        dialog.buttonOk = Btn(dialog.panelDialog.transform, "onButtonOkClicked", "OK");
        dialog.buttonCancel = Btn(dialog.panelDialog.transform, "onButtonCancelClicked", "Cancel");

        PanelManager manager = Add<PanelManager>(r, "PanelManager");
        manager.listOfPanels = new List<GameObject>();
        // Each builder returns the controller of one panel. Its object is switched off and
        // appended to listOfPanels in this order, so after root is activated no panel shows until
        // PanelManager shows one.
        foreach (Func<Transform, MonoBehaviour> panel in new Func<Transform, MonoBehaviour>[] {
            Login, Menu, Atleta, Evento, Luta, Usuario, Configuracao, Relatorio, Assinatura })
        {
            GameObject go = panel(r).gameObject;
            go.SetActive(false);
            manager.listOfPanels.Add(go);
        }
    }

    /// <summary>
    /// Child names must equal the controller's public field or method names, because FieldOf finds
    /// fields and Click finds buttons by these strings, as in type PanelLogin.IFLogin or click
    /// PanelLogin.onButtonLoginClicked.
    /// </summary>
    private MonoBehaviour Login(Transform r)
    {
        PanelLoginCtrl c = Add<PanelLoginCtrl>(r, "PanelLogin");
        c.IFLogin = Field(c.transform, "IFLogin", "Login");
        c.IFPassword = Field(c.transform, "IFPassword", "Senha");
        c.buttonLogin = Btn(c.transform, "onButtonLoginClicked", "Entrar");
        return c;
    }

    private MonoBehaviour Menu(Transform r)
    {
        PanelMenuActionCtrl c = Add<PanelMenuActionCtrl>(r, "PanelMenuAction");
        Buttons(c.transform, "onButtonCadAtletaClicked", "Atletas", "onButtonCadEventoClicked", "Eventos", "onButtonIndividualClicked", "Individual",
            "onButtonLutaClicked", "Luta", "onButtonArbitroClicked", "Árbitro", "onButtonUsuarioClicked", "Usuário",
            "onButtonConfiguracaoClicked", "Configuração", "onButtonReportClicked", "Relatórios", "onButtonBackClicked", "Assinatura");
        return c;
    }

    private MonoBehaviour Atleta(Transform r)
    {
        PanelCadAtletaCtrl c = Add<PanelCadAtletaCtrl>(r, "PanelCadastroAtleta");
        c.nomeAtleta = Field(c.transform, "nomeAtleta", "Nome");
        c.dtNascto = Field(c.transform, "dtNascto", "Nascimento");
        // The date mask sits on the field's own object and reports through a separate label,
        // mensagemData, which Print shows only while it has text.
        c.dtNascto.gameObject.AddComponent<InputFieldMaskDate>().messageBoxLabel = Label(c.transform, "mensagemData", "");
        c.peso = Field(c.transform, "peso", "Peso");
        c.categoria = Field(c.transform, "categoria", "Categoria");
        c.fotoAtleta = Node(c.transform, "fotoAtleta", true).AddComponent<Image>();
        // This is a blank 128 by 128 sprite; an image holding it prints as photo 128x128.
        c.defaultPicture = Sprite.Create(new Texture2D(128, 128), new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
        c.pontuacao = Label(c.transform, "pontuacao", "");
        Buttons(c.transform, "onButtonPreviusAtleta", "<", "onButtonNextAtleta", ">", "onButtonGravarAtletaClicked", "Gravar",
            "onButtonDeletarAtletaClicked", "Apagar", "OnButtonCapturaFotoClicked", "Capturar foto", "OnButtonBackClicked", "Voltar");

        // The capture panel is registered under its own name and starts inactive inside the
        // athlete panel. Owner stops at it, so its back button is clicked as
        // PanelCapturePhoto.OnButtonBackClicked, while the athlete panel's button of the same name
        // stays PanelCadastroAtleta.OnButtonBackClicked.
        PanelCapturePhotoController p = Add<PanelCapturePhotoController>(c.transform, "PanelCapturePhoto");
        p.gameObject.SetActive(false);
        c.panelCaptura = p;
        p.debug = Label(p.transform, "debug", "");
        p.preview = p.GetComponent<RectTransform>();
        p.sketch = Node(p.transform, "sketch", false);
        CameraController camera = Add<CameraController>(p.transform, "camera");
        // The camera object starts inactive, so CameraController's OnEnable, which starts the
        // device camera, waits until this object is switched on.
        camera.gameObject.SetActive(false);
        camera.photoFrame = Node(camera.transform, "photoFrame", true).AddComponent<RawImage>();
        p.cameraController = camera.gameObject;
        p.photoFrame = camera.photoFrame.transform;
        Btn(p.transform, "OnButtonCapturePhotoClicked", "Capturar");
        Btn(p.transform, "OnButtonChangeCameraClicked", "Trocar câmera");
        p.buttonNext = Btn(p.transform, "OnButtonNextClicked", "Próximo");
        p.buttonBack = Btn(p.transform, "OnButtonBackClicked", "Voltar");
        return c;
    }

    private MonoBehaviour Evento(Transform r)
    {
        PanelCadastroCtrl c = Add<PanelCadastroCtrl>(r, "PanelCadastroEvento");
        c.nomeEvento = Field(c.transform, "nomeEvento", "Nome");
        c.nivelEvento = Field(c.transform, "nivelEvento", "Nível");
        c.anoEvento = Field(c.transform, "anoEvento", "Ano");
        Buttons(c.transform, "onButtonPreviusEvent", "<", "onButtonNextEvent", ">", "onButtonGravarEventoClicked", "Gravar",
            "onButtonDeletarEventoClicked", "Apagar", "OnButtonBackClicked", "Voltar");
        return c;
    }

    private MonoBehaviour Luta(Transform r)
    {
        PanelLutaIndividual c = Add<PanelLutaIndividual>(r, "PanelLutaIndividual");
        c.lbAtaque = Label(c.transform, "lbAtaque", "");
        // The button under lbAtaque is named together with its argument. The command click
        // PanelLutaIndividual.onLabelAtletaCliked 0 rebuilds that name and calls the method with
        // 0. Owner walks up past the unregistered label to the fight panel.
        Btn(c.lbAtaque.transform, "onLabelAtletaCliked 0", "Escolher");
        c.lbContraAtaque = Label(c.transform, "lbContraAtaque", "");
        c.lbOponente = Label(c.transform, "lbOponente", "");
        // A null label gives a field with no InputFieldAnimator, so Type skips the label animation
        // for it.
        c.tempo = Field(c.transform, "tempo", null);
        c.tempo.gameObject.AddComponent<InputFieldMaskHora>().messageBoxLabel = Label(c.transform, "mensagemHora", "");
        c.round = Field(c.transform, "round", null);
        c.slider = Node(c.transform, "slider", true).AddComponent<Slider>();
        c.buttonIniciaPause = Btn(c.transform, "onButtonIniciaPausaClicked", "");
        // Button names carry the index the method receives: click
        // PanelLutaIndividual.onButtonAtaqueClicked 4 finds the button onButtonAtaqueClicked 4 and
        // calls onButtonAtaqueClicked(4).
        c.buttonAtaque = Enumerable.Range(0, 9).Select(i => Btn(c.transform, "onButtonAtaqueClicked " + i, "")).ToArray();
        c.buttonContraAtaque = Enumerable.Range(0, 9).Select(i => Btn(c.transform, "onButtonContraAtaqueClicked " + i, "")).ToArray();
        // The first three foul buttons map to onButtonFaltaDClicked 0 to 2 and the next three to
        // onButtonFaltaEClicked 0 to 2; for i = 4 the name is onButtonFaltaEClicked 1.
        c.buttonFalta = Enumerable.Range(0, 6).Select(i => Btn(c.transform, i < 3 ? "onButtonFaltaDClicked " + i : "onButtonFaltaEClicked " + (i - 3), "")).ToArray();
        Btn(c.transform, "onButtonBackClicked", "Voltar");

        // panelAtleta and panelFinal start hidden; while they are hidden, Print leaves them out
        // and Shown refuses their controls.
        c.panelAtleta = Node(c.transform, "panelAtleta", false);
        c.nomeAtletaDd = Node(c.panelAtleta.transform, "nomeAtletaDd", true).AddComponent<Dropdown>();
        c.nomeEventoDd = Node(c.panelAtleta.transform, "nomeEventoDd", true).AddComponent<Dropdown>();
        c.ifNomeOponente = Field(c.panelAtleta.transform, "ifNomeOponente", "Oponente");
        c.ifPesoAtleta = Field(c.panelAtleta.transform, "ifPesoAtleta", "Peso");
        Btn(c.panelAtleta.transform, "onButtonGravarClicked", "Gravar");
        Btn(c.panelAtleta.transform, "onButtonLimpaClicked", "Cancelar");

        c.panelFinal = Node(c.transform, "panelFinal", false);
        // The title carries a Localization component with key MSG_RESUMO instead of a fixed text.
        Label(c.panelFinal.transform, "titulo", "").gameObject.AddComponent<Localization>().key = "MSG_RESUMO";
        c.resumo = Label(c.panelFinal.transform, "resumo", "");
        c.iftotalPontos = Field(c.panelFinal.transform, "iftotalPontos", "Total");
        c.tgVencedor = Node(c.panelFinal.transform, "tgVencedor", true).AddComponent<Toggle>();
        Btn(c.panelFinal.transform, "onButtonFecharFinalClicked", "Fechar");
        return c;
    }

    private MonoBehaviour Usuario(Transform r)
    {
        PanelCadUsuarioCtrl c = Add<PanelCadUsuarioCtrl>(r, "PanelCadUsuario");
        c.nome = Field(c.transform, "nome", "Nome");
        c.eMail = Field(c.transform, "eMail", "E-mail");
        c.celular = Field(c.transform, "celular", "Celular");
        c.celular.gameObject.AddComponent<InputFieldMaskPhone>();
        Btn(c.transform, "onButtonGravarClicked", "Gravar");
        Btn(c.transform, "OnButtonBackClicked", "Voltar");
        return c;
    }

    private MonoBehaviour Configuracao(Transform r)
    {
        PanelConfiguracaoCtrl c = Add<PanelConfiguracaoCtrl>(r, "PanelConfiguracao");
        // Six tabs, aba0 to aba5, are made, and only aba0 starts active.
        c.paneis = Enumerable.Range(0, 6).Select(i => Node(c.transform, "aba" + i, i == 0)).ToArray();
        c.tecnica = new InputField[72];
        c.descricao = new InputField[72];
        // Seventy-two technique and description fields are spread twelve per tab: i / 12 picks the
        // tab, so i = 30 goes under aba2. Commands reach them through the array fields, as in type
        // PanelConfiguracao.tecnica[30] followed by the text.
        for (int i = 0; i < 72; i++)
        {
            c.tecnica[i] = Field(c.paneis[i / 12].transform, "tecnica[" + i + "]", null);
            c.descricao[i] = Field(c.paneis[i / 12].transform, "descricao[" + i + "]", null);
        }
        // Tab buttons pass the tab's index, 0 to 5, even though their captions count from 1.
        for (int i = 0; i < 6; i++)
            Btn(c.transform, "onButtonAbaClicked " + i, "Aba " + (i + 1));
        Buttons(c.transform, "onButtonProximoClicked", "Próximo", "onButtonGravarClicked", "Gravar", "onButtonLimparClicked", "Limpar",
            "onButtonResetarClicked", "Resetar", "onButtonBackClicked", "Voltar");
        return c;
    }

    private MonoBehaviour Relatorio(Transform r)
    {
        PanelSelectReportCtrl c = Add<PanelSelectReportCtrl>(r, "PanelSelectReport");
        c.competicaoDd = Node(c.transform, "competicaoDd", true).AddComponent<Dropdown>();
        c.roundRelatorio = Field(c.transform, "roundRelatorio", "Round (0 = todos)");
        Btn(c.transform, "onButtonGerarClicked", "Gerar");
        c.relatorio = Label(c.transform, "relatorio", "");
        Btn(c.transform, "onButtonBackClicked", "Voltar");
        return c;
    }

    private MonoBehaviour Assinatura(Transform r)
    {
        PanelBuySubscriptionCtrl c = Add<PanelBuySubscriptionCtrl>(r, "PanelBuySubscription");
        c.assinaturaAtual = Label(c.transform, "assinaturaAtual", "");
        Buttons(c.transform, "onButtonStandardClicked", "Standard", "onButtonPremiumClicked", "Premium",
            "onButtonRestoreClicked", "Restaurar", "onButtonBackClicked", "Voltar");
        return c;
    }

    private static TextAsset Data(string file)
    {
        // Files are read from a Data folder next to the program's assembly, and the whole text is
        // wrapped in a TextAsset.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
    }

    private T Add<T>(Transform parent, string name) where T : MonoBehaviour, new()
    {
        // The node is made and parented before the component is added; under the inactive root the
        // component still does not wake until Build activates root.
        GameObject go = Node(parent, name, true);
        // Registering the name makes the object both a command target and a possible owner for
        // Owner.
        objects[name] = go;
        return go.AddComponent<T>();
    }

    private static GameObject Node(Transform parent, string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        // Passing false keeps the new object's local position, rotation and scale as they are,
        // instead of preserving its world placement.
        go.transform.SetParent(parent, false);
        return go;
    }

    private static Text Label(Transform parent, string name, string text)
    {
        Text label = Node(parent, name, true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>Buttons from pairs: the method each calls (its name), then its text.</summary>
    private static void Buttons(Transform parent, params string[] pairs)
    {
        // Names and captions alternate, so the array needs an even count; each pair becomes one
        // button under parent.
        for (int i = 0; i < pairs.Length; i += 2)
            Btn(parent, pairs[i], pairs[i + 1]);
    }

    private static Button Btn(Transform parent, string name, string text)
    {
        // Click matches the button's object name, while its caption lives in a child Text named
        // Text, which Print reads back.
        Button button = Node(parent, name, true).AddComponent<Button>();
        Label(button.transform, "Text", text);
        return button;
    }

    /// <summary>An input field with its text component and, where the field has one, its floating label.</summary>
    private static InputField Field(Transform parent, string name, string label)
    {
        // The text component is a child named Text. When a label is given, a child named Label
        // carries it, and InputFieldAnimator gets that label's RectTransform.
        InputField field = Node(parent, name, true).AddComponent<InputField>();
        field.textComponent = Label(field.transform, "Text", "");
        if (label != null)
            field.gameObject.AddComponent<InputFieldAnimator>().rectTransformLabel = Label(field.transform, "Label", label).GetComponent<RectTransform>();
        return field;
    }

    /// <summary>
    /// Carries out one typed command, as a person would on what the screen shows, lets a frame pass and returns what
    /// the screen shows then. An exception in the app's handler is logged and the program goes on, as in Unity.
    /// </summary>
    public string Execute(string command)
    {
        // Splitting into at most three parts lets the last one keep its spaces: type
        // PanelLogin.IFLogin a b gives type, PanelLogin.IFLogin and a b.
        string[] words = command.Trim().Split(' ', 3);
        Action action;
        try
        {
            // The command is fully resolved before anything runs, so a wrong target or argument
            // changes nothing.
            action = Command(words);
        }
        catch (Exception e) when (e is KeyNotFoundException || e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException
            || e is InvalidOperationException)
        {
            return "cannot do: " + command + " (" + e.Message + ")\n";
        }
        // Only an unknown verb gives null.
        if (action == null)
            return "unknown command: " + command + "\n";
        try
        {
            action();
        }
        catch (Exception e)
        {
            // Reflection wraps a handler's exception in TargetInvocationException, so the inner
            // exception is logged instead.
            Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
        }
        // One frame runs after the action, so work the handler leaves for the next frame shows on
        // the screen returned.
        FrameLoop.Run(FrameLoop.frameTime);
        return Screen();
    }

    /// <summary>What the command does, once it is seen to act on what is on the screen.</summary>
    private Action Command(string[] words)
    {
        // Each case checks its target now and returns a closure over the values it found.
        switch (words[0])
        {
            case "click":
                return Click(words[1], words.Length > 2 ? words[2] : null);
            case "type":
                InputField field = Shown(FieldOf<InputField>(words[1]));
                // With no third word, the field is cleared to the empty string.
                string text = words.Length > 2 ? words[2] : string.Empty;
                return () => Type(field, text);
            case "select":
                Dropdown dropdown = Shown(FieldOf<Dropdown>(words[1]));
                int index = int.Parse(words[2]);
                // The index must fall within the options; with three options, select 3 is refused
                // before anything is set. The later assignment goes through the Dropdown, which in
                // Unity UI raises onValueChanged when the value changes.
                if (index < 0 || index >= dropdown.options.Count)
                    throw new InvalidOperationException("no such option: " + index);
                return () => dropdown.value = index;
            case "toggle":
                Toggle toggle = Shown(FieldOf<Toggle>(words[1]));
                // Any third word other than on turns the toggle off, and a missing word throws
                // IndexOutOfRangeException, which Execute reports.
                bool on = words[2] == "on";
                return () => toggle.isOn = on;
            case "wait":
                // The invariant culture makes wait 0.5 mean half a second whatever the machine's
                // locale.
                float seconds = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                return () => Pass(seconds);
            default:
                return null;
        }
    }

    /// <summary>
    /// Time passes on the frame loop and, up to about a second, on the system clock too, which the app reads for a
    /// double tap and a fight's date.
    /// </summary>
    private static void Pass(float seconds)
    {
        // For example, wait 5 runs five seconds of frames but sleeps only one second of real time.
        FrameLoop.Run(seconds);
        Thread.Sleep(TimeSpan.FromSeconds(Math.Min(seconds, 1f)));
    }

    /// <summary>A tap on the button that the screen lists under OBJECT as &lt;METHOD [INT]&gt;: the method of OBJECT's script.</summary>
    private Action Click(string target, string argument)
    {
        // PanelLogin.onButtonLoginClicked gives the object name PanelLogin and the method name
        // onButtonLoginClicked; any argument is appended to the button name after a space.
        string[] parts = target.Split('.');
        GameObject owner = objects[parts[0]];
        string name = argument == null ? parts[1] : parts[1] + " " + argument;
        // The Owner check keeps a button of a nested registered object from being taken for one of
        // the same name on the outer panel.
        Button button = owner.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == name && Owner(b.gameObject) == owner);
        if (button == null)
            throw new KeyNotFoundException("no such button: " + name);
        // The button must be on the screen and interactable, even though the method is then called
        // directly rather than through onClick.
        Shown(button);
        // The argument becomes the method's single int, and a non-number throws FormatException,
        // which Execute reports.
        object[] arguments = argument == null ? new object[0] : new object[] { int.Parse(argument) };
        foreach (MonoBehaviour script in owner.GetComponents<MonoBehaviour>())
        {
            // The first script on the owner with a public instance method of that name is used,
            // and the method is looked up by name alone.
            MethodInfo method = script.GetType().GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
                continue;
            // A mismatched argument count is refused here instead of being left to fail inside
            // Invoke.
            if (method.GetParameters().Length != arguments.Length)
                throw new InvalidOperationException(parts[1] + " takes " + method.GetParameters().Length + " argument(s)");
            return () => method.Invoke(script, arguments);
        }
        // This is reached when a button exists but no script on its owner has the method.
        throw new KeyNotFoundException(target);
    }

    /// <summary>The nearest named object above: the one whose script a button calls.</summary>
    private GameObject Owner(GameObject go)
    {
        // The search starts at the parent, so a registered object is never its own owner: for
        // lbAtaque's button it passes lbAtaque and stops at PanelLutaIndividual.
        Transform parent = go.transform.parent;
        while (!objects.ContainsValue(parent.gameObject))
            parent = parent.parent;
        return parent.gameObject;
    }

    /// <summary>Only what is shown (active in the hierarchy) and interactable can be used.</summary>
    private static T Shown<T>(T selectable) where T : Selectable
    {
        // activeInHierarchy is false when the object or any parent is inactive, so a control on a
        // hidden panel is refused even if the control itself is active.
        if (!selectable.gameObject.activeInHierarchy)
            throw new InvalidOperationException("not on the screen");
        if (!selectable.interactable)
            throw new InvalidOperationException(selectable is InputField ? "locked" : "disabled");
        return selectable;
    }

    /// <summary>As a person types: a tap on the field, the text, then the end of the edit.</summary>
    private static void Type(InputField field, string text)
    {
        // The animator's click comes first, as a tap comes before typing, so the floating label
        // moves before the text changes.
        InputFieldAnimator animator = field.GetComponent<InputFieldAnimator>();
        if (animator != null)
            animator.OnInputFieldClicked();
        field.text = text;
        // onEndEdit is raised with the field's text after the assignment, so its listeners react
        // as they would at the end of a real edit.
        field.onEndEdit.Invoke(field.text);
    }

    /// <summary>OBJECT.FIELD or OBJECT.FIELD[INDEX]: a public field of the object's script.</summary>
    private T FieldOf<T>(string target) where T : class
    {
        // PanelConfiguracao.tecnica[30] splits into PanelConfiguracao, tecnica, 30 and an empty
        // tail, while a target without brackets gives only two parts.
        string[] parts = target.Split('.', '[', ']');
        foreach (MonoBehaviour script in objects[parts[0]].GetComponents<MonoBehaviour>())
        {
            // GetField with no flags finds public fields only, and the first script that has the
            // field decides.
            FieldInfo field = script.GetType().GetField(parts[1]);
            if (field == null)
                continue;
            object value = field.GetValue(script);
            // An array is indexed by the bracket number; a missing index or a value of another
            // type throws, and Execute reports it.
            return value is Array array ? (T)array.GetValue(int.Parse(parts[2])) : (T)value;
        }
        throw new KeyNotFoundException(target);
    }

    /// <summary>The active panel, each visible label, field (as its mask shows it), button, photo, and the open dialog.</summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // The header names PanelManager.lastPanelAccess, and the panel itself is printed only when
        // that name is registered.
        screen.Append("== ").Append(PanelManager.lastPanelAccess).Append('\n');
        if (PanelManager.lastPanelAccess != null && objects.ContainsKey(PanelManager.lastPanelAccess))
            Print(objects[PanelManager.lastPanelAccess], screen, 1);
        // Overlays are printed after the panel, each only while its first child is switched on;
        // Print then still skips it if an ancestor is off.
        foreach (string overlay in new[] { "PanelLoading", "MessageDialog" })
        {
            if (objects[overlay].transform.GetChild(0).gameObject.activeSelf)
            {
                screen.Append("-- ").Append(overlay).Append('\n');
                Print(objects[overlay].transform.GetChild(0).gameObject, screen, 1);
            }
        }
        return screen.ToString();
    }

    /// <summary>
    /// Each object gives at most one line, chosen by the first match in this order: field, button,
    /// dropdown, toggle, slider, image with a sprite, raw image with a texture, then visible
    /// non-empty text.
    /// </summary>
    private static void Print(GameObject go, StringBuilder screen, int depth)
    {
        if (!go.activeInHierarchy)
            return;
        // Indentation is two spaces per depth, so the active panel sits at two spaces and its
        // children at four.
        string indent = new string(' ', depth * 2);
        string line = null;
        bool children = true;
        InputField field = go.GetComponent<InputField>();
        Button button = go.GetComponent<Button>();
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        RawImage raw = go.GetComponent<RawImage>();
        // Dropdown lines mark the chosen option: with value 1 and options A and B, the line reads
        // 0 A | *1 B.
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (field != null)
        {
            // A child Text named TextMask, when present, shows the masked form instead of the raw
            // text.
            Text mask = field.GetComponentsInChildren<Text>().FirstOrDefault(t => t.name == "TextMask");
            line = go.name + ": [" + (mask != null ? mask.text : field.text) + "]" + (field.interactable ? "" : " (locked)");
            // Fields and buttons stop the descent, so their inner Text children are not printed a
            // second time.
            children = false;
        }
        else if (button != null)
        {
            line = "<" + go.name + "> " + button.GetComponentInChildren<Text>().text + (button.interactable ? "" : " (disabled)");
            children = false;
        }
        else if (dropdown != null)
            line = go.name + ": " + string.Join(" | ", dropdown.options.Select((o, i) => (i == dropdown.value ? "*" : "") + i + " " + o.text));
        else if (go.GetComponent<Toggle>() != null)
            line = go.name + ": " + (go.GetComponent<Toggle>().isOn ? "on" : "off");
        else if (go.GetComponent<Slider>() != null)
            line = go.name + ": " + go.GetComponent<Slider>().value + "/" + go.GetComponent<Slider>().maxValue;
        else if (image != null && image.sprite != null)
            line = go.name + ": photo " + image.sprite.texture.width + "x" + image.sprite.texture.height;
        else if (raw != null && raw.texture != null)
            line = go.name + ": picture " + raw.texture.width + "x" + raw.texture.height;
        else if (text != null && text.text != string.Empty && text.color.a > 0)
            line = go.name + ": " + text.text.Replace("\n", "\n" + indent + "  ");
        // Objects that match none of the cases, such as panels and empty or transparent labels,
        // print no line of their own, but their children are still visited.
        if (line != null)
            screen.Append(indent).Append(line).Append('\n');
        if (children)
        {
            for (int i = 0; i < go.transform.childCount; i++)
                Print(go.transform.GetChild(i).gameObject, screen, depth + 1);
        }
    }
}
