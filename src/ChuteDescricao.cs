/*
 * Holds a fixed table of 72 move entries, with a short code in tecnica and a display name in
 * descricao at the same index, arranged as six groups of twelve: nine kick slots followed by three
 * foul slots. A single shared instance is built at class load by the private constructor, which
 * fills in the defaults. load, save and delete keep both arrays as JSON in PlayerPrefs under one
 * key, while FromJSON and clearData overwrite the arrays in memory by copying from another
 * instance. tipoGolpe maps an index to its 1-based block number, and tipoGolpeStr turns that
 * number into a label from descricaoTipo.
 */
using UnityEngine;
using System;

public class ChuteDescricao {
  /// <summary>
  /// Parallel to tecnica, so index i of both arrays describes the same entry. The length of 72 is
  /// six groups of twelve slots, and it is also the bound that preenche copies.
  /// </summary>
  public string[] descricao = new string[72];
  public string[] tecnica = new string[72];

  /// <summary>
  /// Twelve labels, one per block, in the same order as the POS_ offsets below. tipoGolpeStr
  /// indexes it with the block number minus one. preenche never copies it, so loading JSON leaves
  /// these initializer values in place.
  /// </summary>
  public string[] descricaoTipo = { "Chute Ataque", "Falta", "Chute Contra Ataque", "Falta", "Ataque Atleta", "Falta Atleta",
  "Ataque Oponente","Falta Oponente", "Arbitro Direita", "Falta Arbitro", "Arbitro Esquerda", "Falta Esquerda" };
  
  /// <summary>
  /// Start offsets of the twelve blocks, in ascending order. Each kick block spans nine indices and
  /// each foul block three, so each offset is the previous one plus 9 or 3 (for example 12 + 9 =
  /// 21, then 21 + 3 = 24). tipoGolpe depends on this ascending order.
  /// </summary>
  public static int POS_CHUTE_ATAQUE = 0;
  public static int POS_FALTA_ATAQUE = 9;
  public static int POS_CHUTE_CONTRA_ATAQUE = 12;
  public static int POS_FALTA_CONTRA_ATAQUE = 21;
  public static int POS_CHUTE_LUTA = 24;
  public static int POS_FALTA_ADVERSARIO_D = 33;
  public static int POS_CHUTE_LUTA_ADVERSARIO = 36;
  public static int POS_FALTA_ADVERSARIO_E = 45;
  public static int POS_CHUTE_ARBITRO = 48;
  public static int POS_FALTA_ARBITRO = 57;
  public static int POS_CHUTE_ARBITRO_1 = 60;
  public static int POS_FALTA_ARBITRO_1 = 69;

  /// <summary>
  /// Fills all 72 slots of both arrays with the default entries. It runs once for the shared
  /// instance, and again whenever clearData or a null FromJSON result needs a default copy.
  /// </summary>
  private ChuteDescricao() {
    tecnica[POS_CHUTE_ATAQUE] = "BD";
    descricao[POS_CHUTE_ATAQUE] = "Bandal Tchagui";
      tecnica[POS_CHUTE_ATAQUE + 1] = "APBD";
    descricao[POS_CHUTE_ATAQUE + 1] = "Ap Bandal Tchagui";
      tecnica[POS_CHUTE_ATAQUE + 2] = "YP";
    descricao[POS_CHUTE_ATAQUE + 2] = "Yop Tchagui";
      tecnica[POS_CHUTE_ATAQUE + 3] = "TL";
    descricao[POS_CHUTE_ATAQUE + 3] = "Tolyo Tchagui";
      tecnica[POS_CHUTE_ATAQUE + 4] = "TT";
    descricao[POS_CHUTE_ATAQUE + 4] = "Tit Tchagui";
      tecnica[POS_CHUTE_ATAQUE + 5] = "FRm";
    descricao[POS_CHUTE_ATAQUE + 5] = "Furyo Monton";
      tecnica[POS_CHUTE_ATAQUE + 6] = "FRo";
    descricao[POS_CHUTE_ATAQUE + 6] = "Furyo Olgul";
      tecnica[POS_CHUTE_ATAQUE + 7] = "ANT";
    descricao[POS_CHUTE_ATAQUE + 7] = "Ant Tchagui";
      tecnica[POS_CHUTE_ATAQUE + 8] = "PTm";
    descricao[POS_CHUTE_ATAQUE + 8] = "Pytro Tchagui Monton";

    // Foul blocks use three slots, which fills the gap up to the start offset of the next block.
    tecnica[POS_FALTA_ATAQUE] = "CAIR";
    descricao[POS_FALTA_ATAQUE] = "Cair";
      tecnica[POS_FALTA_ATAQUE + 1] = "SAIR";
    descricao[POS_FALTA_ATAQUE + 1] = "Sair Ringue";
      tecnica[POS_FALTA_ATAQUE + 2] = "SE";
    descricao[POS_FALTA_ATAQUE + 2] = "Segurar";

    tecnica[POS_CHUTE_CONTRA_ATAQUE] = "C-BD";
    descricao[POS_CHUTE_CONTRA_ATAQUE] = "CA-Bandal Tchagui";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 1] = "C-APBD";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 1] = "CA-Ap Bandal Tchagui";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 2] = "C-YP";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 2] = "CA-Yop Tchagui";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 3] = "C-TL";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 3] = "CA-Tolyo Tchagui";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 4] = "C-TT";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 4] = "CA-Tit Tchagui";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 5] = "C-FRm";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 5] = "CA-Turyo Monton";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 6] = "C-FRo";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 6] = "CA-Furyo Olgul";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 7] = "C-ANT";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 7] = "CA-Ant Tchagui";
      tecnica[POS_CHUTE_CONTRA_ATAQUE + 8] = "C-PTm";
    descricao[POS_CHUTE_CONTRA_ATAQUE + 8] = "CA-Pytro Tchagui Monton";

    tecnica[POS_FALTA_CONTRA_ATAQUE] = "FTC";
    descricao[POS_FALTA_CONTRA_ATAQUE] = "Falta de Combate";
      tecnica[POS_FALTA_CONTRA_ATAQUE + 1] = "ATQ";
    descricao[POS_FALTA_CONTRA_ATAQUE + 1] = "Ataque pós kalyo";
      tecnica[POS_FALTA_CONTRA_ATAQUE + 2] = "CHB";
    descricao[POS_FALTA_CONTRA_ATAQUE + 2] = "Chute Baixo";

    tecnica[POS_CHUTE_LUTA] = "BD";
    descricao[POS_CHUTE_LUTA] = "Bandal Tchagui";
      tecnica[POS_CHUTE_LUTA + 1] = "APBD";
    descricao[POS_CHUTE_LUTA + 1] = "Ap Bandal Tchagui";
      tecnica[POS_CHUTE_LUTA + 2] = "YP";
    descricao[POS_CHUTE_LUTA + 2] = "Yop Tchagui";
      tecnica[POS_CHUTE_LUTA + 3] = "TL";
    descricao[POS_CHUTE_LUTA + 3] = "Tolyo Tchagui";
      tecnica[POS_CHUTE_LUTA + 4] = "TT";
    descricao[POS_CHUTE_LUTA + 4] = "Tit Tchagui";
      tecnica[POS_CHUTE_LUTA + 5] = "FRm";
    descricao[POS_CHUTE_LUTA + 5] = "Turyo Monton";
      tecnica[POS_CHUTE_LUTA + 6] = "FRo";
    descricao[POS_CHUTE_LUTA + 6] = "Furyo Olgul";
      tecnica[POS_CHUTE_LUTA + 7] = "ANT";
    descricao[POS_CHUTE_LUTA + 7] = "Ant Tchagui";
      tecnica[POS_CHUTE_LUTA + 8] = "PTm";
    descricao[POS_CHUTE_LUTA + 8] = "Pytro Tchagui Monton";

    tecnica[POS_FALTA_ADVERSARIO_D] = "CAIR";
    descricao[POS_FALTA_ADVERSARIO_D] = "Cair";
      tecnica[POS_FALTA_ADVERSARIO_D + 1] = "SAIR";
    descricao[POS_FALTA_ADVERSARIO_D + 1] = "Sair Ringue";
      tecnica[POS_FALTA_ADVERSARIO_D + 2] = "SE";
    descricao[POS_FALTA_ADVERSARIO_D + 2] = "Segurar";

    // This block repeats the codes of the block above and differs only by the Op- prefix in the
    // display names, so a code alone does not tell the two blocks apart; only the index does.
    tecnica[POS_CHUTE_LUTA_ADVERSARIO] = "BD";
    descricao[POS_CHUTE_LUTA_ADVERSARIO] = "Op-Bandal Tchagui";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 1] = "APBD";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 1] = "Op-Ap Bandal Tchagui";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 2] = "YP";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 2] = "Op-Yop Tchagui";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 3] = "TL";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 3] = "Op-Tolyo Tchagui";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 4] = "TT";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 4] = "Op-Tit Tchagui";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 5] = "FRm";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 5] = "Op-Turyo Monton";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 6] = "FRo";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 6] = "Op-Furyo Olgul";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 7] = "ANT";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 7] = "Op-Ant Tchagui";
      tecnica[POS_CHUTE_LUTA_ADVERSARIO + 8] = "PTm";
    descricao[POS_CHUTE_LUTA_ADVERSARIO + 8] = "Op-Pytro Tchagui Monton";

    tecnica[POS_FALTA_ADVERSARIO_E] = "CAIR";
    descricao[POS_FALTA_ADVERSARIO_E] = "Cair";
      tecnica[POS_FALTA_ADVERSARIO_E + 1] = "SAIR";
    descricao[POS_FALTA_ADVERSARIO_E + 1] = "Sair Ringue";
      tecnica[POS_FALTA_ADVERSARIO_E + 2] = "SE";
    descricao[POS_FALTA_ADVERSARIO_E + 2] = "Segurar";

    // Both referee kick blocks hold the same nine entries.
    tecnica[POS_CHUTE_ARBITRO] = "SE";
    descricao[POS_CHUTE_ARBITRO] = "Segurar";
      tecnica[POS_CHUTE_ARBITRO + 1] = "CAIR";
    descricao[POS_CHUTE_ARBITRO + 1] = "Cair";
      tecnica[POS_CHUTE_ARBITRO + 2] = "SAIR";
    descricao[POS_CHUTE_ARBITRO + 2] = "Sair do Ringue";
      tecnica[POS_CHUTE_ARBITRO + 3] = "CRE";
    descricao[POS_CHUTE_ARBITRO + 3] = "Correr";
      tecnica[POS_CHUTE_ARBITRO + 4] = "FTC";
    descricao[POS_CHUTE_ARBITRO + 4] = "Falta de Combate";
      tecnica[POS_CHUTE_ARBITRO + 5] = "ATQ";
    descricao[POS_CHUTE_ARBITRO + 5] = "Ataque pós Kalyo";
      tecnica[POS_CHUTE_ARBITRO + 6] = "CHB";
    descricao[POS_CHUTE_ARBITRO + 6] = "Chute Baixo";
      tecnica[POS_CHUTE_ARBITRO + 7] = "SCR";
    descricao[POS_CHUTE_ARBITRO + 7] = "Soco no Rosto";
      tecnica[POS_CHUTE_ARBITRO + 8] = "MNF";
    descricao[POS_CHUTE_ARBITRO + 8] = "Manifestar";

    // Referee foul slots are set to empty strings rather than left null, so every one of the 72
    // slots in both arrays holds a string after construction.
    tecnica[POS_FALTA_ARBITRO] = String.Empty;
    descricao[POS_FALTA_ARBITRO] = String.Empty;
      tecnica[POS_FALTA_ARBITRO + 1] = String.Empty;
    descricao[POS_FALTA_ARBITRO + 1] = String.Empty;
      tecnica[POS_FALTA_ARBITRO + 2] = String.Empty;
    descricao[POS_FALTA_ARBITRO + 2] = String.Empty;

    tecnica[POS_CHUTE_ARBITRO_1] = "SE";
    descricao[POS_CHUTE_ARBITRO_1] = "Segurar";
      tecnica[POS_CHUTE_ARBITRO_1 + 1] = "CAIR";
    descricao[POS_CHUTE_ARBITRO_1 + 1] = "Cair";
      tecnica[POS_CHUTE_ARBITRO_1 + 2] = "SAIR";
    descricao[POS_CHUTE_ARBITRO_1 + 2] = "Sair do Ringue";
      tecnica[POS_CHUTE_ARBITRO_1 + 3] = "CRE";
    descricao[POS_CHUTE_ARBITRO_1 + 3] = "Correr";
      tecnica[POS_CHUTE_ARBITRO_1 + 4] = "FTC";
    descricao[POS_CHUTE_ARBITRO_1 + 4] = "Falta de Combate";
      tecnica[POS_CHUTE_ARBITRO_1 + 5] = "ATQ";
    descricao[POS_CHUTE_ARBITRO_1 + 5] = "Ataque pós Kalyo";
      tecnica[POS_CHUTE_ARBITRO_1 + 6] = "CHB";
    descricao[POS_CHUTE_ARBITRO_1 + 6] = "Chute Baixo";
      tecnica[POS_CHUTE_ARBITRO_1 + 7] = "SCR";
    descricao[POS_CHUTE_ARBITRO_1 + 7] = "Soco no Rosto";
      tecnica[POS_CHUTE_ARBITRO_1 + 8] = "MNF";
    descricao[POS_CHUTE_ARBITRO_1 + 8] = "Manifestar";

    tecnica[POS_FALTA_ARBITRO_1] = String.Empty;
    descricao[POS_FALTA_ARBITRO_1] = String.Empty;
      tecnica[POS_FALTA_ARBITRO_1 + 1] = String.Empty;
    descricao[POS_FALTA_ARBITRO_1 + 1] = String.Empty;
      tecnica[POS_FALTA_ARBITRO_1 + 2] = String.Empty;
    descricao[POS_FALTA_ARBITRO_1 + 2] = String.Empty;
  }

  /// <summary>
  /// Static initializers run in text order, so this line must stay below the POS_ fields. If it
  /// were declared above them, the constructor would see every offset as 0 and write all its
  /// entries over indices 0 to 8.
  /// </summary>
  private static readonly ChuteDescricao chuteDescricao = new ChuteDescricao();

  /// <summary>
  /// Returns the same instance on every call. load and clearData change its arrays in place, so
  /// callers holding the reference see the new values.
  /// </summary>
  public static ChuteDescricao getChuteDescricao() { return chuteDescricao; }

  public string ToJSON() {
    return JsonUtility.ToJson(this);
  }

  private const string USER_DATA_KEY = "CHUTE_DATA_KEY";

  /// <summary>
  /// Reads the JSON that save last stored under the key and copies it into this instance through
  /// FromJSON.
  /// </summary>
  public void load() {
    FromJSON(PlayerPrefs.GetString(USER_DATA_KEY));
  }

  public void FromJSON(string json) {
    // JsonUtility returns a separate instance. When it yields null, a freshly constructed default
    // table is used instead, so this instance is reset to defaults rather than left unchanged.
    ChuteDescricao mUsr = JsonUtility.FromJson<ChuteDescricao>(json);
    if (mUsr == null) {
      mUsr = new ChuteDescricao();
    }
    // Copies values instead of replacing the arrays, so references to tecnica and descricao held
    // elsewhere keep pointing at the live data.
    preenche(mUsr);
  }

  private void preenche(ChuteDescricao mU) {
    // Reads indices 0 through 71 of the source, so both source arrays must hold at least 72
    // entries or the indexing throws IndexOutOfRangeException.
    for (int i=0; i<72; i++) {
      tecnica[i] = mU.tecnica[i];
      descricao[i] = mU.descricao[i];
    }
  }

  public void save() {
    // Serializes the public instance fields, descricaoTipo included, through JsonUtility.ToJson;
    // the static POS_ offsets are not part of the output.
    PlayerPrefs.SetString(USER_DATA_KEY, JsonUtility.ToJson(this));
  }

  public void delete() {
    // Clears both the stored copy and the arrays in memory. Removing only the key would leave
    // edited entries in memory until the next load.
    PlayerPrefs.DeleteKey(USER_DATA_KEY);
    clearData();
  }

  public void clearData() {
    preenche(new ChuteDescricao());
  }

  public int tipoGolpe(int golpe) {
    // Tests the offsets in ascending order and returns the 1-based number of the block that
    // contains golpe. Negative values give 0, 0 to 8 give 1, 9 to 11 give 2, and 69 or more give
    // 12, including values past 71. For example, 37 is not below 36 but is below 45, so it returns
    // 7.
    if (golpe < POS_CHUTE_ATAQUE) {
      return 0;
    } else if (golpe < POS_FALTA_ATAQUE) {
      return 1;
    } else if (golpe < POS_CHUTE_CONTRA_ATAQUE) {
      return 2;
    } else if (golpe < POS_FALTA_CONTRA_ATAQUE) {
      return 3;
    } else if (golpe < POS_CHUTE_LUTA) {
      return 4;
    } else if (golpe < POS_FALTA_ADVERSARIO_D) {
      return 5;  
    } else if (golpe < POS_CHUTE_LUTA_ADVERSARIO) {
      return 6;    
    } else if (golpe < POS_FALTA_ADVERSARIO_E) {
      return 7;    
    } else if (golpe < POS_CHUTE_ARBITRO) {
      return 8;    
    } else if (golpe < POS_FALTA_ARBITRO) {
      return 9;    
    } else if (golpe < POS_CHUTE_ARBITRO_1) {
      return 10;    
    } else if (golpe < POS_FALTA_ARBITRO_1) {
      return 11;    
    } else {
      return 12;
    }
  }

  public string tipoGolpeStr(int golpe) {
    // Shifts the 1-based block number to a 0-based label index. Only a negative golpe gives -1 and
    // the fallback text, since every result from 1 to 12 maps to one of the twelve labels. For
    // example, 37 gives 7, then index 6, which is Ataque Oponente.
    int tipo = tipoGolpe(golpe) - 1;
    if (tipo >= 0 && tipo < descricaoTipo.Length) {
      return descricaoTipo[tipo];
    } else {
      return "UNKWON";
    }
  }
}
