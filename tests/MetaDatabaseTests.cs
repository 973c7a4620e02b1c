using System;
using System.IO;
using System.Linq;
using Explorer;
using Explorer.Utility;
using Xunit;
using Color = UnityEngine.Color;

public class MetaDatabaseTests {
	/// <summary> Writes a database file in the OLD format and gives its file:// URL. </summary>
	static string OldDatabase(uint magic = 1163415344) {
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
		using (BinaryWriter w = new BinaryWriter(File.Create(path))) {
			void Text(string s) { byte[] b = System.Text.Encoding.UTF8.GetBytes(s); w.Write((byte)b.Length); w.Write(b); }
			w.Write(magic);
			w.Write((ushort)5);
			// Rows must follow this column order after the id: text, text, three doubles, text,
			// then three colour bytes.
			foreach ((sbyte type, string name) in new (sbyte, string)[] { (1, "displayName"), (-1, "pl_hostname"), (8, "position"), (1, "pl_name"), (11, "st_color") }) {
				w.Write(type);
				Text(name);
			}
			// KOI-22 appears twice; only the first, Kepler Beta at (4, 6, 3), is kept under that
			// id.
			foreach ((string id, string name, string host, double x, double y) in new[] {
				("KOI-1", "Kepler Alpha", "SUN-A", 1.0, 2.0), ("KOI-22", "Kepler Beta", "SUN-A", 4.0, 6.0),
				("KOI-22", "Kepler Twin", "SUN-A", 0.0, 0.0), ("KOI-333", "Custom World", "SUN-B", 1.5, 2.0) }) {
				Text(id); Text(name); Text(host);
				w.Write(x); w.Write(y); w.Write(3.0);
				Text(name + " b");
				// Red is 255, green is 50 per unit of x, and blue is 0; KOI-22's x of 4 gives
				// green 200, printed as 0.784.
				w.Write(new byte[] { 255, (byte)(x * 50), 0 });
			}
		}
		return "file://" + path;
	}

	static MetaDatabase Stars() {
		return new MetaDatabase("stars", OldDatabase(), "OLD");
	}

	[Fact]
	public void AnOldDatabaseLoadsItsRowsAndKeepsARepeatedIdOut() {
		MetaDatabase db = Stars();
		// Three entries remain after the repeated id, and lookups ignore case in both ids and
		// names.
		Assert.Equal(3, db.entryCount);
		Assert.Equal(3, db.ObjectCount());
		Assert.Equal("(4, 6, 3)", db["KOI-22"]["position"].ToString());
		Assert.Equal("Kepler Beta", db.Get("koi-22")["displayName"]);
		Assert.Equal("KOI-1", db.Get("KEPLER ALPHA")["id"]);
		// A name with no row in the file still resolves, to an id prefixed bin_, with st_mass
		// 0.20.
		Assert.Equal(0.20, db.Get("KEPLER-16-B")["st_mass"]);
		Assert.Equal("bin_KEPLER-16-B", db.Get("Kepler-16-B")["id"]);
		// KOI-1 at (1, 2, 3) and KOI-22 at (4, 6, 3) are √(9 + 16) = 5 apart, returned as text.
		Assert.Equal("5", db.DistanceBetweenTwoDBEntries("KOI-1", "KOI-22"));

		// KOI-1 to KOI-333 is 0.5, still written with a dot under a comma culture.
		CommaLocale.Run(() => Assert.Equal("0.5", db.DistanceBetweenTwoDBEntries("KOI-1", "KOI-333")));
	}

	[Fact]
	public void ANewDatabaseReadsItsTypesAndPrefixesPlanetIds() {
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
		using (BinaryWriter w = new BinaryWriter(File.Create(path))) {
			w.Write(1163415344L);
			w.Write((ushort)5);
			foreach ((short type, string name) in new (short, string)[] { (1, "pl_hostname"), (0, "count"), (3, "radius"), (4, "mass"), (-12, "habitable") }) {
				w.Write(type);
				w.Write((ushort)name.Length);
				w.Write(name.ToCharArray());
			}
			// The row is the id, then host, count, radius, mass and a flag byte, in the column
			// order above.
			w.Write((ushort)3); w.Write("b-1".ToCharArray());
			w.Write((ushort)5); w.Write("sun-c".ToCharArray());
			w.Write(7); w.Write(1.5f); w.Write(2.5); w.Write((byte)1);
		}
		MetaDatabase db = new MetaDatabase("planets", "file://" + path, "NEW");
		EcmaScript.DynamicObject row = db.Get("exo_b-1");
		// The id gains the exo_ prefix and is upper-cased, as is the host.
		Assert.Equal(("exo_B-1", "SUN-C", 7, 1.5f, 2.5, true), ((string)row["id"], (string)row["pl_hostname"], (int)row["count"], (float)row["radius"], (double)row["mass"], (bool)row["habitable"]));
		// The flag column is indexed by value, and the true entry lists the single row.
		Assert.Single((System.Collections.IList)((System.Collections.Hashtable)db.indiciesByName["habitable"])[true]);
	}

	[Fact]
	public void AWrongMagicNumberThrowsAndAFailedDownloadLoadsNothing() {
		// The wrong magic throws, while a missing file leaves zero entries without throwing.
		Assert.Throws<ApplicationException>(() => new MetaDatabase("stars", OldDatabase(42), "OLD"));
		MetaDatabase empty = new MetaDatabase("empty", "file:///nonexistent/stars.db", "OLD");
		Assert.Equal(0, empty.entryCount);
		empty.Print(Path.GetTempPath());
		// With no rows the average reads 0 rather than failing.
		Assert.EndsWith("AVG(0, 0) = 0", File.ReadAllText(Path.Combine(Path.GetTempPath(), "databaseempty.txt")));
	}

	[Fact]
	public void LookupsAnswerFromTheRows() {
		MetaDatabase db = Stars();
		db.ignoredValues = "SKIPPED";
		Assert.Equal("KOI-22", db.GetFieldValueBy("displayName", "kepler beta", "id"));
		// A value equal to ignoredValues finds nothing and returns the empty string.
		Assert.Equal(string.Empty, db.GetFieldValueBy("displayName", "SKIPPED", "id"));
		Assert.Equal("bin_KEPLER-16-A", db.GetFieldValueBy("displayName", "KEPLER-16-A", "id"));
		// The pl_name column holds "Kepler Alpha b", found here without regard to case.
		Assert.True(db.DoesExist("kepler alpha B"));
		Assert.True(db.DoesExist("KOI-333"));
		Assert.False(db.DoesExist("Kepler Gamma b"));
		Assert.Equal(new[] { "KOI-1" }, db.SearchWithDistance("id", "Kepler Alfa", 0, "displayName"));
		// Case and the separators -, _, * and space cost nothing, so these two names are 0 apart.
		Assert.Equal(0, db.Levenshtein("Kepler-16 b", "KEPLER_16*B"));
	}

	[Fact]
	public void IndexedGetRunsTheScriptFunctionForEachRowOfTheValue() {
		MetaDatabase db = Stars();
		Explorer.Document.Document doc = new Explorer.Document.Document();
		doc.ExecuteScript("var names = []; function record() { names.push(planet.displayName); }");
		// record runs once per SUN-A row, so Kepler Twin appears even though its id was kept out
		// of the id lookup; the script sees each row as planet.
		db.IndexedGet("record", "pl_hostname", "SUN-A", doc);
		Assert.Equal("Kepler Alpha,Kepler Beta,Kepler Twin", doc.engine.Evaluate("names.join(',')").ToString());
	}

	[Fact]
	public void ShaderStringsPointAtThePlanetTypesOrTheCustomTextures() {
		MetaDatabase db = Stars();
		Application.Get().serverUrl = "file:///srv/show";
		// The planet type picks a texture folder under the server URL, and the colour is written
		// as its components.
		string hot = db.ReturnShaderString("Hot Jupiter", "KOI-1", new Color(1, 0.5f, 0));
		Assert.Contains("baseUrl=\"file:///srv/show/content/common/textures/exoplanets/HotJupiter\"", hot);
		Assert.Contains("value=\"1, 0.5, 0\"", hot);
		// A custom name looks up the id after "custom" regardless of case; an id with no row gives
		// the empty string.
		Assert.Contains("exoplanets/KOI-333\"", db.ReturnShaderString("anything", "customkoi-333", Color.white));
		Assert.Equal(string.Empty, db.ReturnShaderString("anything", "customKOI-9", Color.white));
	}

	[Fact]
	public void PrintWritesTheReportWithTheNamesLongerThanTheAverage() {
		MetaDatabase db = new MetaDatabase("print", OldDatabase(), "OLD");
		string folder = Path.GetTempPath();
		db.Print(folder);
		string report = File.ReadAllText(Path.Combine(folder, "databaseprint.txt"));
		Assert.Contains("displayName=Kepler Alpha", report);
		Assert.Contains("st_color=RGBA(1.000, 0.784, 0.000, 1.000)", report);
		// The average is over id lengths: 5 + 6 + 7 = 18 over 3 rows is 6, the longest is 7, and
		// only KOI-333 is longer than the average.
		Assert.Contains("Max Length = 7 AVG(18, 3) = 6", report);
		Assert.Equal(new[] { "KOI-333" }, report.Split('\n').Where(l => l.Contains("More than avarage")).Select(l => l.Split('=')[1]));
	}
}
