/*
 * Serializable JSON shape of the bundle config: version, base bundle names, manifest bundle name
 * and size text.
 */
using UnityEngine;

[System.Serializable]
public class BundlesConfig 
{
    public int version;
    public string[] BaseBundles;
    public string ManifestBundlesName = "Android";
    public string Size = "56.8";
}
