/*
 * Builds shader markup for an exoplanet: the Explorer/Exoplanet shader, lit by the star colour's
 * red, green and blue, with a .png texture set taken from the planet type's folder on the server.
 */
using UnityEngine;

namespace Explorer.Utility {
	/// <summary>
	/// Builds an exoplanet's shader and texture-set markup from its planet type's textures.
	/// </summary>
	public class ExoShaderStringBuilder {
		/// <summary>
		/// Stays empty until BuildShaderString runs, and each call replaces it.
		/// </summary>
		public string output = string.Empty;
		private string objName;

		public ExoShaderStringBuilder(string objName) {
			this.objName = objName;
		}

		public void BuildShaderString(string planetType, Color starColor) {
			string textureUrl = Application.Get().ProcessUrl("$SERVERURL/content/common/textures/exoplanets/" + planetType);
			output = "<shader name=\"Explorer/Exoplanet\" ><float name=\"_BaseMapCrossFade\" value=\"0.0\" /> <color name=\"_StarLightColor\" value=\"" +
				starColor.r + ", " + starColor.g + ", " + starColor.b +
				"\" /></shader> <textureSet targetPropertyName=\"_BaseMap1\" source=\"images\" baseUrl=\"" + textureUrl + "\" urlExtension=\".png\" /> ";
		}
	}
}
