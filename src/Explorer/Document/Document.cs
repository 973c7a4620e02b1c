using Jint;

namespace Explorer.Document {
    /// <summary> A show document; its scripts are ECMAScript, run in the document's own engine. </summary>
    public class Document {
        public Engine engine = new Engine();

        public void ExecuteScript(string script) {
            engine.Execute(script);
        }
    }

    public static class Helper {
        /// <summary> Sets the variable in the document's scripts, then calls the named function. </summary>
        public static void ExecuteScriptWithVariable(string funcName, Document doc, string variableName, object value) {
            doc.engine.SetValue(variableName, value);
            doc.engine.Invoke(funcName);
        }
    }
}
