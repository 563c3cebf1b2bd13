namespace valrarix.io.control
{
    /// <summary>
    /// Values that the menu hands to the fight panel: the mode it opens in and the label that was tapped.
    /// </summary>
    public class Constants
    {
        public static string ORIGEM_PEDIDO = "PanelLutaIndividual";
        public static int LABEL_ORIGEM = 0;
    }
}

namespace valrarix.io.model { }
namespace valrarix.io.platform { }
namespace valrarix.io.strings { }
namespace valrarix.io.util { }
