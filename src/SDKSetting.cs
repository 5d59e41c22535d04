/*
 * Holds the product ids and the Google Play public key in a ScriptableObject loaded once from a
 * Resources asset named SDKSetting. If no such asset exists, Instance creates an empty in-memory
 * object, so callers always get a non-null instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class SDKSetting : ScriptableObject {

	private const string SDK_SETTING_ASSET_NAME = "SDKSetting";
	private const string SDK_SETTING_PATH       = "GARRATRO_Libs/Resources/";
	private const string ASSET_EXTENSION        = ".asset";
	
	public List<string> IOSProductIds  = new List<string>();


	public string GooglePlay_Public_Key = string.Empty;
	public List<string> GooglePlayProductIds  = new List<string>();
	
	private static SDKSetting instance;
	public static SDKSetting Instance {
		get {
			if (instance == null) {
				// The as-cast also yields null when the asset exists but is not an SDKSetting, and
				// that case also gets a fresh instance.
				instance = Resources.Load (SDK_SETTING_ASSET_NAME) as SDKSetting;
				
				if (instance == null) {
					// If not found, autocreate the asset object.
					instance = ScriptableObject.CreateInstance<SDKSetting>();					
				}
			}
			
			return instance;
		}
	}
}
