using Ranger;
using System;
using System.Linq;
using Common;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using EcmaScript;
using GeometryTools;
using Explorer;
using Explorer.Objects;
using Explorer.Document;

namespace Explorer.Utility {
	/**
	 *Implementation of "MetaDatabase" for viewer. MetaDatabase class
	 *is basically a binary file made up of 3 different columns.
	 *First column contains an id for the given entry and the data contained under that entry.
	 *Second column contains the header, the header defines a set of name/value pairs for the entry
	 *Third column is the actual values stored withing the entry.
	 */

	public class MetaDatabase : IIdentifiable {

		public string id { get { return this._id; } }
		public string url { get { return this._url; } }

		private const int MAGIC = 1163415344;
		[ExposedMember]
		public Document.Document databaseDoc;
		[ExposedMember]
		public string VERSION = "OLD";
		[ExposedMember]
		public double JUPITER_KG = 1.89E27;
		[ExposedMember]
		public double JUPITER_KM = 71492;
		[ExposedMember]
		public double EARTH_KG = 5.9720E24;
		[ExposedMember]
		public double EARTH_KM = 6371;
		[ExposedMember]
		public double SUN_KG = 1.989E31;
		private int avgLengthOfStarNames = 10;
		public List<Header> headers = new List<Header>(); // foundation of the format
		public Hashtable indiciesByName = new Hashtable(); // name of the header to look "indecies" later (primarily used for field name so we could get a quick list of planets orbiting around a star)
		public Hashtable items = new Hashtable(); // data rows defining values (id and properties)
		[ExposedMember]
		public int entryCount;
		[ExposedMember]
		public string ignoredValues;
		private Dictionary<string, DynamicObject> cachedGets = new Dictionary<string, DynamicObject>();
		private string _id;
		private string _url;

		/**
	     *Download manager handles the download of the database.
	     *
	     */
		public MetaDatabase(string id, string url, string version) {
			this._id = id;
			this._url = url;
			this.VERSION = version;
			DownloadManager.Get().AddDownload(DownloadQueueLocation.Immediate, DownloadPriority.Urgent, url, null, OnDownloadDone, null);
		}

		[ExposedFunction]
		public int ObjectCount() {
			return this.items.Count;
		}

		/**
		 *Generates a txt report no matter the size
		 */
		[ExposedFunction]
		public void Print(string path) {
			string output = id;
			int count = 0; //number of objects (rows)
			int longest = 0; //longest name
			int totalLength = 0; //sum of all name lengths
			foreach (DictionaryEntry entry in this.items) {
				count++;
				output += "\n\n" + count + " " + entry.Key;
				string work = entry.Key.ToString();
				output += " Length=" + work.Length;
				totalLength += work.Length;
				if (longest < work.Length) {
					longest = work.Length;
				}
				DynamicObject dynamicObject = (DynamicObject)entry.Value;
				IDictionary children = dynamicObject.GetDictionary();
				foreach (DictionaryEntry childEntry in children) {
					output += "\n   " + childEntry.Key.ToString() + "=" + childEntry.Value.ToString();
				}
			}
			// The average of no names is 0.
			avgLengthOfStarNames = count == 0 ? 0 : totalLength / count;
			output += "\n\nMax Length = " + longest + " AVG(" + totalLength + ", " + count + ") = " + avgLengthOfStarNames;
			foreach (DictionaryEntry entry2 in this.items) {
				string work = entry2.Key.ToString();
				// Names longer than the average just computed are listed.
				if (work.Length > avgLengthOfStarNames) {
					output += "\n More than avarage=" + work;
				}
			}
			// An empty path builds the report but writes nothing.
			if (path != string.Empty) {
				File.WriteAllText(path + "/database" + id + ".txt", output);
				Console.Get().Write("database" + id + ".txt has been genetrated.", false);
			}
		}

	    /**
	     *There are multiple database entries for stars. KEPLER-16 for instance includes three entries:
	     *KEPLER-16, KEPLER-16A, and KEPLER-16B. These are all used in order to create a binary star system in-game.
	     *However outisde attributions may require us to search by ID. When the values are found, they are returned.
	     */
		[ExposedFunction]
		public DynamicObject Get(string name) {
			// An empty name returns null without being cached; a null name would throw at
			// ContainsKey.
			if (name == string.Empty) {
				return null;
			}
			// Results are cached under the exact name passed in, so "kepler-16" and "KEPLER-16"
			// take separate cache slots even though matching is case-insensitive. A miss that
			// returns null is never cached, so it rescans every time.
			if (this.cachedGets.ContainsKey(name)) {
				return this.cachedGets[name];
			}
			foreach (DictionaryEntry entry in this.items) {
				DynamicObject value = (DynamicObject)entry.Value;
				// Linear scan over every row, matching displayName first and id second, both
				// case-insensitively; the first match in Hashtable order wins.
				if ((value.GetAttribute("displayName") != null && name.ToUpper() == value.GetAttribute("displayName").ToString().ToUpper()) ||
					(value.GetAttribute("id") != null && name.ToUpper() == value.GetAttribute("id").ToString().ToUpper())) {
					this.cachedGets.Add(name, value);
					return value;
				}
			}
			// Reached only when no catalogue row matched; the stars database then builds the
			// Kepler-16 entries in code. The name is matched in upper case, as the rows are.
			if (!name.Contains("exo") && name.ToUpper().Contains("KEPLER-16") && this.id == "stars") {
				DynamicObject kepler = new DynamicObject();
				kepler.GetDictionary().Add("commonName", string.Empty);
				kepler.GetDictionary().Add("has_commonName", false);
				kepler.GetDictionary().Add("has_type", true);
				kepler.GetDictionary().Add("starColor", "orange star");

				// Checked before the switch, so "bin_KEPLER-16-B" also gets the 0.20 mass.
				if (name.ToUpper().Contains("KEPLER-16-B")) {
					kepler.GetDictionary().Add("st_mass", 0.20);
				} else {
					kepler.GetDictionary().Add("st_mass", 0.69);
				}
				kepler.GetDictionary().Add("has_constellation", false);
				kepler.GetDictionary().Add("constellation", string.Empty);
				kepler.GetDictionary().Add("starType", "K");
				kepler.GetDictionary().Add("badPlanet", false);
				kepler.GetDictionary().Add("has_mass", true);
				kepler.GetDictionary().Add("planet_count", 1);
				kepler.GetDictionary().Add("has_magnitude", false);
				kepler.GetDictionary().Add("magnitude", string.Empty);
				kepler.GetDictionary().Add("letter", "K");
				kepler.GetDictionary().Add("position", new Vector3d(422221295450463.4,
				                                                    1794340926662407.2, 380777058109141.75));
				kepler.GetDictionary().Add("system_radius", 2635916760.0);
				// Names that contain KEPLER-16 but match no case get an object with no id,
				// displayName, mass, radius or color.
				switch (name.ToUpper()) {
					case "KEPLER-16": {
							kepler.GetDictionary().Add("id", "KEPLER-16");
							kepler.GetDictionary().Add("alt_name", "Kepler-16");
							kepler.GetDictionary().Add("displayName", "Kepler-16");
							kepler.GetDictionary().Add("mass", 5655356059547401840616568832.0);
							kepler.GetDictionary().Add("radius", 512776.794721);
							kepler.GetDictionary().Add("color", "RGBA(255, 255, 153, 0.4)");
							break;
						}
					case "KEPLER-16-A":
					case "BIN_KEPLER-16-A": {
							kepler.GetDictionary().Add("id", "bin_KEPLER-16-A");
							kepler.GetDictionary().Add("alt_name", "KEPLER-16-A");
							kepler.GetDictionary().Add("displayName", "KEPLER-16-A");
							kepler.GetDictionary().Add("mass", 1.37175812e+30);
							kepler.GetDictionary().Add("radius", 451309.95);
							kepler.GetDictionary().Add("color", "RGBA(186, 186, 186, 255, 0.4)");
							break;
						}
					case "KEPLER-16-B":
					case "BIN_KEPLER-16-B": {
							kepler.GetDictionary().Add("id", "bin_KEPLER-16-B");
							kepler.GetDictionary().Add("alt_name", "KEPLER-16-B");
							kepler.GetDictionary().Add("displayName", "KEPLER-16-B");
							kepler.GetDictionary().Add("mass", 4.02855746e+29);
							kepler.GetDictionary().Add("radius", 157342.965);
							kepler.GetDictionary().Add("color", "RGBA(186, 186, 186, 255, 0.4)");
							break;
						}
				}
				this.cachedGets.Add(name, kepler);
				return kepler;
			}
			return null;
		}
		[ExposedFunction]
		public bool DoesExist(string objName) {
			// Exact key lookup; keys are ids as stored, upper-cased and "exo_"-prefixed for the
			// planets database in NEW format.
			if (this.items.Contains(objName)) {
				return true;
			}
			foreach (DictionaryEntry entry in this.items) {
				DynamicObject value = (DynamicObject)entry.Value;
				// Also true for a row whose pl_name is objName, compared case-insensitively as Get
				// compares.
				if (value.GetAttribute("pl_name") != null && value.GetAttribute("pl_name").ToString().ToUpper() == objName.ToUpper()) {
					return true;
				}
			}
			return false;
		}
		[ExposedFunction]
		public string GetFieldValueBy(string criteria, string criteriaValue, string returnField) {
			// ignoredValues is assigned nowhere in this class; if it is still null this throws.
			// Contains is a substring test, so any criteriaValue that occurs inside ignoredValues
			// is rejected.
			if (this.ignoredValues.Contains(criteriaValue)) {
				return string.Empty;
			}
			// this if/switch prevents the KEPLER-16 system stars from being incorrectly generated in-game
			if (criteria == "displayName" && returnField == "id" && criteriaValue.Contains("KEPLER-16")) {
				switch (criteriaValue) {
					case "KEPLER-16": {
							criteriaValue = "KEPLER-16";
							break;
						}
					case "KEPLER-16-A":
					case "bin_KEPLER-16-A": {
							criteriaValue = "bin_KEPLER-16-A";
							break;
						}
					case "KEPLER-16-B":
					case "bin_KEPLER-16-B": {
							criteriaValue = "bin_KEPLER-16-B";
							break;
						}
				}
				return criteriaValue;
			}
			foreach (DictionaryEntry entry in this.items) {
				DynamicObject value = (DynamicObject)entry.Value;
				// Returns the first row in Hashtable order whose criteria value matches
				// case-insensitively and which also has returnField.
				if (value.HasAttribute(criteria) && value.GetAttribute(criteria).ToString().ToUpper() == criteriaValue.ToUpper() && value.HasAttribute(returnField)) {
					return value.GetAttribute(returnField).ToString();
				}
			}
			return string.Empty;
		}

		[ExposedFunction]
		public SystemObject GetBinObject(string name, Dictionary<string, WeakSystemObject> systemObjectLibrary) {
			if (systemObjectLibrary.ContainsKey(name)) {
				// Throws InvalidCastException if the stored WeakSystemObject is not a
				// SystemObject.
				return (SystemObject)systemObjectLibrary[name];
			}
			return null;
		}

		/**
		 *This gets the distance between two database entries (regardless of what they are.. just needs a position!)
		 *Mostly useful to get a distance between heliocentric entries and exoplanets.
		 */
		[ExposedFunction]
		public string DistanceBetweenTwoDBEntries(string nameFrom, string nameTo) {
			// A missing name gives null here and a NullReferenceException on the next line.
			DynamicObject dbEntryFrom = (DynamicObject)items[nameFrom];
			DynamicObject dbEntryTo = (DynamicObject)items[nameTo];
			string value1 = dbEntryFrom.GetAttribute("position").ToString();
			value1 = value1.Replace("(", string.Empty);
			value1 = value1.Replace(")", string.Empty);
			value1 = value1.Replace(" ", string.Empty);
			// Parses the position's ToString text "(x, y, z)", written in the invariant culture,
			// into doubles, which keep their detail at positions around 1e15.
			string[] parsedVals = value1.Split(',');
			Vector3d positionFrom = new Vector3d(double.Parse(parsedVals[0], CultureInfo.InvariantCulture), double.Parse(parsedVals[1], CultureInfo.InvariantCulture), double.Parse(parsedVals[2], CultureInfo.InvariantCulture));
			string value2 = dbEntryTo.GetAttribute("position").ToString();
			value2 = value2.Replace("(", string.Empty);
			value2 = value2.Replace(")", string.Empty);
			value2 = value2.Replace(" ", string.Empty);
			string[] parsedVals2 = value2.Split(',');
			Vector3d positionTo = new Vector3d(double.Parse(parsedVals2[0], CultureInfo.InvariantCulture), double.Parse(parsedVals2[1], CultureInfo.InvariantCulture), double.Parse(parsedVals2[2], CultureInfo.InvariantCulture));
			return (positionTo - positionFrom).magnitude.ToString(CultureInfo.InvariantCulture);
		}

		[ExposedFunction]
		public void IndexedGet(string funcName, string name, string idx, Document.Document doc) {
			// The lookup is keyed on the header name, then on the field value; funcName runs once
			// per row sharing that value, in load order.
			if (this.indiciesByName.Contains(name) && ((Hashtable)this.indiciesByName[name]).Contains(idx)) {
				foreach (DynamicObject i in (List<DynamicObject>)((Hashtable)this.indiciesByName[name])[idx]) {
					Document.Helper.ExecuteScriptWithVariable(funcName, doc, "planet", i);
				}
			}
		}

		/**
		 *Builds the shader description for an exoplanet, either from its custom texture set
		 *or from the planet type description.
		 */
		[ExposedFunction]
		public string ReturnShaderString(string objectType, string objName, Color starColor) {
			bool isCustom = false;
			// A "custom" marker anywhere in the name is stripped before the texture URL and
			// lookups are built.
			if (objName.Contains("custom")) {
				isCustom = true;
				objName = objName.Replace("custom", string.Empty);
			}
			string textureUrl = Application.Get().ProcessUrl("$SERVERURL/content/common/textures/exoplanets/" + objName.ToUpper());
			objectType = objectType.ToLower();
			if (isCustom) {
				// Tries the name as given, then lower case, then upper case; each attempt may add
				// a cache entry.
				if (Get(objName) != null || Get(objName.ToLower()) != null || Get(objName.ToUpper()) != null) {
					return "<shader name=\"Explorer/Exoplanet\" ><float name=\"_BaseMapCrossFade\" value=\"0.0\" /> <color name=\"_StarLightColor\" value=\"" +
						starColor.r + ", " + starColor.g + ", " + starColor.b +
						"\" /></shader> <textureSet targetPropertyName=\"_BaseMap1\" source=\"images\" baseUrl=\"" + textureUrl + "\" urlExtension=\".png\" /> ";
				}
				UnityEngine.Debug.Log("Planet entry " + objName + " does not exist (custom texture");
			} else {
				string planetType = "Unknown";
				ExoShaderStringBuilder builder = new ExoShaderStringBuilder(objName);
				// Later matches override earlier ones, so order matters. "hot gas giant jupiter"
				// ends as HotJupiter, and a "no atmos" lava or desert type overrides the plain
				// atmos one.
				if (objectType.Contains("gas") && objectType.Contains("giant")) {
					planetType = "GasGiant";
				}
				if (objectType.Contains("hot") && objectType.Contains("jupiter")) {
					planetType = "HotJupiter";
				}
				if (objectType.Contains("lava") && objectType.Contains("atmos")) {
					planetType = "LavaAtmos";
				}
				if (objectType.Contains("lava") && objectType.Contains("no") && objectType.Contains("atmos")) {
					planetType = "LavaNoAtmos";
				}
				if (objectType.Contains("ice") && objectType.Contains("atmos")) {
					planetType = "IceAtmos";
				}
				if (objectType.Contains("ice") && objectType.Contains("giant")) {
					planetType = "IceAtmos";
				}
				if (objectType.Contains("desert") && objectType.Contains("atmos")) {
					planetType = "DesertAtmos";
				}
				if (objectType.Contains("desert") && objectType.Contains("no") && objectType.Contains("atmos")) {
					planetType = "DesertNoAtmos";
				}
				builder.BuildShaderString(planetType, starColor);
				return builder.output;
			}
			// Reached only when a custom entry is missing.
			return string.Empty;
		}

		public DynamicObject this[string objectName] { get { return Get(objectName); } }
		/**
		 *This provides Levenshtein Distance within the context of astronomical name similarities.
		 *http://en.wikipedia.org/wiki/Levenshtein_distance
		 */
		public List<string> SearchWithDistance(string returnField, string searchEntry, int distance, string searchField) {
			List<string> matches = new List<string>();
			string toWork = string.Empty;
			string[] splitSearchFields = searchField.Split(',');
			foreach (DictionaryEntry entry in this.items) {
				DynamicObject value = (DynamicObject)entry.Value;
				foreach (string subSearch in splitSearchFields) {
					if (value.GetAttribute(subSearch) != null) {
						string work = value.GetAttribute(subSearch).ToString();
						work = work.ToLower();
						// toWork collects returned values so that a substring already seen is
						// skipped; matches stops exact duplicates. A row without returnField
						// throws here.
						if (!toWork.Contains(work) && !matches.Contains(value.GetAttribute(returnField).ToString()) && Levenshtein(work, searchEntry) ==
						    distance) {
							matches.Add(value.GetAttribute(returnField).ToString());
							toWork += value.GetAttribute(returnField).ToString();
						}
					}
				}
			}
			// The Kepler-16 entries are not in items, so they are offered separately.
			if (this.id == "stars") {
				if (Levenshtein("KEPLER-16", searchEntry) == distance) {
					matches.Add("Kepler-16");
				}
				if (Levenshtein("KEPLER-16-A", searchEntry) == distance) {
					matches.Add("Kepler-16-A");
				}
				if (Levenshtein("KEPLER-16-B", searchEntry) == distance) {
					matches.Add("Kepler-16-B");
				}
			}
			if (matches.Count == 0 && distance < searchEntry.Length) {
				return this.SearchWithDistance(returnField, searchEntry, distance + 1, searchField);
			}
			return matches;
		}
		/**
		 *This pre-parses a string for the exoplanet/star search criteria/lists
		 *This also handles tokenizing/seperating star system type objects into multiple
		 *searchable entries (Example KEPLER-16 (system) 
		 *					 should become KEPLER-16, KEPLER-16-A, KEPLER-16-B)
		 */
		public string ReadyForSearch(string str) {
			str = str.ToUpper();
			str = str.Replace(" ", string.Empty);
			str = str.Replace("-", string.Empty);
			str = str.Replace("_", string.Empty);
			str = str.Replace("*", string.Empty);
			str = str.Replace("&", string.Empty);
			return str;
		}
		/**
		 *LD or the href="Levenshetein Distance is the core distance algorithm used by Database Interface to
		 *determine the shortest distance between attempting to open a page and a possible honest mistake when
		 *searching and possible matches in the database. This is in the context of exoplanets/stars/etc. as
		 *the exponentially diverse naming sets associated with astroparticle names don't just provide for missed
		 *spelled letters, but also similar sets. (For example 51 Crati b needing to include 51 Crati B as well.)
		 *4/2/15
		 *	Updating DatabaseInterface LD to provide for care in evaluating distances and returning possible matches
		 *  without accidentally returning lesser distances before evaluating the possiblity of returning another
		 *  large match. (auto finish cycles through matches
		 */
		[ExposedFunction]
		public int Levenshtein(string a, string b) {
			int finalResult = 1000;
			if (a == string.Empty) {
				return finalResult;
			}
			a = ReadyForSearch(a);
			b = ReadyForSearch(b);
			string[] splitStr = a.Split(',');
			foreach (string str in splitStr) {
				// After the separators are stripped, empty parts are skipped, so the inner
				// IsNullOrEmpty(str) branch is never reached.
				if (str != string.Empty && str != null) {
					if (String.IsNullOrEmpty(str)) {
						if (!String.IsNullOrEmpty(b)) {
							return b.Length;
						} else {
							return 0;
						}
					}
					if (String.IsNullOrEmpty(b)) {
						if (!string.IsNullOrEmpty(str)) {
							return str.Length;
						} else {
							return 0;
						}
					}
					int cost;
					int[,] d = new int[str.Length + 1,b.Length + 1];
					int min1;
					int min2;
					int min3;
					// Step 1
					for (int i = 0; i <= d.GetUpperBound(0); i += 1) {
						d[i, 0] = i;
					}
					for (int i = 0; i <= d.GetUpperBound(1); i += 1) {
						d[0,i] = i;
					}
					// Step 2
					for (int i = 1; i <= d.GetUpperBound(0); i += 1) {
						for (int j = 1; j <= d.GetUpperBound(1); j += 1) {
							// Substitution costs 0 when the two characters are equal and 1
							// otherwise.
							cost = Convert.ToInt32(!(str[i - 1] == b[j - 1]));
							// Step 3
							min1 = d[i - 1,j] + 1;
							min2 = d[i,j - 1] + 1;
							min3 = d[i - 1,j - 1] + cost;
							d[i, j] = Math.Min(Math.Min(min1, min2), min3);
						}
					}
					finalResult = d[d.GetUpperBound(0), d.GetUpperBound(1)] < finalResult ? d[d.GetUpperBound(0), d.GetUpperBound(1)] : finalResult;
				}
			}
			return finalResult;
		}

		private void OnDownloadDone(Download download, WWW webObject)
		{
			int length;
			MemoryStream stream = new MemoryStream(webObject.bytes);
			BinaryReader reader = new BinaryReader(stream);
			if(VERSION=="NEW") {
				// Both formats use the same magic constant; NEW stores it in 8 bytes and the old
				// format in 4.
				if(reader.ReadInt64() != MAGIC) {
					throw new System.ApplicationException("Invalid MetaDatabase magic number");
				}
			} else {
				if(reader.ReadUInt32() != MAGIC) {
					throw new System.ApplicationException("Invalid MetaDatabase magic number");
				}
			}
			int nHeaders = reader.ReadUInt16();
			while(nHeaders-- != 0) {
				Header header = new Header();
				if(VERSION=="NEW") {
					header.type = reader.ReadInt16();
					int nameLength = reader.ReadUInt16();
					header.name = new string(reader.ReadChars(nameLength));
				} else {
					header.type = reader.ReadSByte();
					header.name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadByte()));
				}
				// A negative type marks an indexed column. The sign is removed to get the real
				// type, and an index keyed on the column's values is built as rows load.
				if(header.type < 0) {
					header.type = -header.type;
					header.index = new Hashtable();
					this.indiciesByName[header.name] = header.index;
				} else {
					header.index = null;
				}
				this.headers.Add(header);
			}
			// PeekChar decodes a character, so trailing bytes that are not valid characters can
			// throw; rows are read until the stream ends.
			while(reader.PeekChar() != -1) {
				DynamicObject obj = new DynamicObject();
				if(VERSION=="NEW") {
					length = reader.ReadUInt16();
					obj["id"] = new string(reader.ReadChars(length));
					obj["id"] = obj["id"].ToString().ToUpper();
					// Planet ids get the exo_ prefix, which keeps them apart from star ids; Get's
					// Kepler-16 branch relies on that "exo" text.
					if(id=="planets")
					{
						obj["id"] = "exo_"+obj["id"];
					}
				} else {
					obj["id"] = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadByte()));
				}
				// Values are read in header order; a type mismatch with the file misaligns every
				// later field.
				foreach(Header h in this.headers) {
					switch(h.type) {
					case 0:
						obj[h.name] = reader.ReadInt32();
						break;
					case 1:
						if(VERSION=="NEW") {
							length = reader.ReadUInt16();
							// The empty string assigned here is always overwritten by the read
							// below; reading zero characters also yields an empty string.
							if(length < 1)
							{
								obj[h.name] = string.Empty;
							}
							obj[h.name] = new string(reader.ReadChars(length));
							if(h.name == "pl_hostname")
							{
								obj[h.name] = obj[h.name].ToString().ToUpper();
							}
						} else {
							length = reader.ReadByte();
							if(length < 1)
							{
								obj[h.name] = string.Empty;
							}
							obj[h.name] = Encoding.UTF8.GetString(reader.ReadBytes(length));
						}
						break;
					case 2:
						if(VERSION=="NEW") {
							length = reader.ReadUInt16();
							if(length < 1)
							{
								obj[h.name] = string.Empty;
							}
							obj[h.name] = new string(reader.ReadChars(length));
						} else {
							length = reader.ReadInt32();
							if(length < 1)
							{
								obj[h.name] = string.Empty;
							}
							obj[h.name] = Encoding.UTF8.GetString(reader.ReadBytes(length));
						}
						break;
					case 3:
						obj[h.name] = reader.ReadSingle();
						break;
					case 4:
						obj[h.name] = reader.ReadDouble();
						break;
					case 5:
						obj[h.name] = new UnityEngine.Vector2(reader.ReadSingle(), reader.ReadSingle());
						break;
					case 6:
						obj[h.name] = new Ranger.Vector2(reader.ReadDouble(), reader.ReadDouble());
						break;
					case 7:
						obj[h.name] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
						break;
					case 8:
						obj[h.name] = new Vector3d(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
						break;
					case 9:
						obj[h.name] = new UnityEngine.Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
						break;
					case 10:
						obj[h.name] = new RotationQuaternion(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
						break;
					case 11:
						// The Color constructor takes floats from 0 to 1, so the byte channels are
						// scaled down from 255.
						obj[h.name] = new Color(reader.ReadByte() / 255f, reader.ReadByte() / 255f, reader.ReadByte() / 255f);
						break;
					case 12:
						obj[h.name] = reader.ReadByte() != 0;
						break;
					default:
						throw new System.ApplicationException("Unsupported MetaDatabase header type: " + h.type);
					}
					if(h.index != null) {
						// Boxed values are used as keys, so they compare by value equality.
						if(h.index.Contains(obj[h.name]) == false) {
							h.index[obj[h.name]] = new List<DynamicObject>();
						}
						((List<DynamicObject>)h.index[obj[h.name]]).Add(obj);
					}
				}
				// The first row with a given id wins, and later duplicates are not added to items.
				// They are still in any column indexes filled above.
				if(this.items.Contains(obj["id"])) {
					Console.Get().Write("Duplicate ID detected, ignoring: " + obj.GetAttribute("displayName"), false);
				} else {
					this.entryCount++;
					this.items.Add(obj["id"], obj);
				}
			}
			reader.Close();
			stream.Close();
		}
		public struct Header {
			public int type;
			public string name;
			public Hashtable index;
		}
	}
}
