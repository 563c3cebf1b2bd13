/*
 * Static settings for the app: store platform labels, server base URLs and service path, display
 * name, bundle id and version strings. InAppManager reads applicationName, bundleID and
 * applicationVersion.
 */
using System;

using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;


public class PlatformConfig {
    public static string platformFamily = "Google_Play";
    public static string applicationNameID = "SELROZO_TKD_SCOUT_SYSTEM";

    public static string urlService = "WebScoService/ServLet";

    public static string urlBase = "http://www.scout-server.example:8080";

    public static string urlDebugBase = "http://scout-debug.example:9090";

    /* Configuracao da aplicacao */

    public static string platformType = "Free";

    public static string platformName = "Google_Play Free";

    public static string applicationName = "SELROZO TKD Scout System";

    /// <summary>
    /// Passed to receipt validation and sent as the package id in Apple subscription reports.
    /// </summary>
    public static string bundleID = "com.example.ios.scouttkd";
    
    public static string applicationID = String.Empty;

    public static string sku = String.Empty;

    /// <summary>
    /// Substituted for #SCOUT_VERSION# in every subscription request URL.
    /// </summary>
    public static string applicationVersion = "1.10";

    public static string bundleCodeVersion = "1100";

}
