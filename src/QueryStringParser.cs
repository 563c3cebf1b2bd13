using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each pair sits in its own one-entry dictionary, kept in order. Duplicate keys are all kept, and
/// GetString returns the first.
/// </summary>
public class QueryStringParser
{
    public static void Init(string queryString)
    {  
        if(Debug.isDebugBuild)
            Debug.Log(queryString);

        // The state is static and shared, so each Init drops the previous response's values.
        listOfParameters.Clear();

        // A null queryString throws at Split; the error is logged and the list stays empty.
        try
        {
            string[] parameters = queryString.Split('&');
            foreach (string parameter in parameters)
            {
                // Only the first '=' splits, so a value may hold '=' (padded encoded text).
                string[] parameterPair = parameter.Split(new char[] { '=' }, 2);
                // An empty part or one without '=' holds no parameter; the rest are still read.
                if (parameterPair.Length < 2)
                    continue;

                Dictionary<string, string> keyValue = new Dictionary<string, string> ();
                keyValue.Add(parameterPair[0], parameterPair[1]);

                listOfParameters.Add (keyValue);
            }
        }
        catch (System.Exception e) 
        {
            Debug.Log(e.ToString());
        }
    }
   
    public static string GetString(string key)                  // Pegar o valor do .NetClient em forma de string
    {  
        foreach(Dictionary<string, string> keyValue in listOfParameters)
        {
            if (keyValue.ContainsKey(key)) 
            {
                string param = string.Empty;

                keyValue.TryGetValue(key, out param);

                return param;
            }
        }

        // A missing key returns an empty string, so GetInt, GetFloat and GetBool then throw a
        // FormatException.
        return string.Empty;
    }

    public static int GetInt(string key)                        // Pegar o valor do .NetClient em forma de inteiro
    {
        string param                    = GetString(key);

        return int.Parse(param);
    }

    public static float GetFloat(string key)                    // Pegar o valor do .NetClient em forma de float
    {
        string param                    = GetString(key);
        
        // float.Parse uses the current culture, so the decimal separator depends on the device.
        return float.Parse(param);
    }

    public static bool GetBool(string key)                      // Pegar o valor do .NetClient em forma de booleano
    {
        string param                    = GetString(key);
        
        return bool.Parse(param);
    }
    
    private static List<Dictionary<string, string>> 
        listOfParameters                = new List<Dictionary<string, string>>();
}
