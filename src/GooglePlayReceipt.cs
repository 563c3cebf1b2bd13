using System;
using UnityEngine;

// A Google Play receipt as the store gives it: the Payload is a JSON string holding json and signature,
// and json is a JSON string holding the order.
[Serializable]
public class GooglePlayReceipt {

    [Serializable]
    public class GooglePlayPayload {
        public string json;
        public GooglePlayOrder googlePlayOrder;
    }

    [Serializable]
    public class GooglePlayOrder {
        public string packageName;
        public string productId;
        public string purchaseToken;
    }

    public string Payload;
    public GooglePlayPayload googlePlayPayload;

    public static GooglePlayReceipt FromJson(string receipt) {
        GooglePlayReceipt googlePlayReceipt = JsonUtility.FromJson<GooglePlayReceipt>(receipt);
        googlePlayReceipt.googlePlayPayload = JsonUtility.FromJson<GooglePlayPayload>(googlePlayReceipt.Payload);
        googlePlayReceipt.googlePlayPayload.googlePlayOrder = JsonUtility.FromJson<GooglePlayOrder>(googlePlayReceipt.googlePlayPayload.json);
        return googlePlayReceipt;
    }
}
