/*
 * Hosts an IronPython engine for the console. Commands run as interactive code against one scope,
 * so names they define last into later commands. Printed output and error output go into one
 * memory buffer; Execute turns the buffer into text for the output pane after each command and
 * then empties it. GetIdentifier sorts a name found in the scope or the builtins into a kind for
 * completion and help, and Dir evaluates dir() in the same scope. SetTextOutput must be called
 * before Execute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Editor.Parser.IronPythonParser;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Types;
using Microsoft.Scripting;
using Microsoft.Scripting.Actions;
using Microsoft.Scripting.Hosting;

namespace Editor
{
    /// <summary>
    /// Runs commands as interactive IronPython code in one scope that lasts between commands, and
    /// resolves names in that scope, then in the builtins.
    /// </summary>
    class IronPythonEngine : IEngine, INameResolve
    {
        private readonly ScriptEngine _engine = Python.CreateEngine();
        private readonly ScriptScope _scope;
        private readonly MemoryStream _output = new MemoryStream();
        private ITextOutout _textOutput;

        internal IronPythonEngine()
        {
            _scope = _engine.CreateScope();
            // Both streams share one buffer, so printed text and error text appear in the order
            // they were written.
            _engine.Runtime.IO.SetOutput(_output, Encoding.UTF8);
            _engine.Runtime.IO.SetErrorOutput(_output, Encoding.UTF8);
        }

        public void SetTextOutput(ITextOutout textOutput)
        {
            _textOutput = textOutput;
        }

        /// <summary>
        /// What the command prints, then Python's message for an error it raises.
        /// </summary>
        public void Execute(string text)
        {
            string error = "";
            try
            {
                _engine.CreateScriptSourceFromString(text, SourceCodeKind.InteractiveCode).Execute(_scope);
            }
            catch (Exception e)
            {
                // Any exception, syntax or runtime, becomes Python's formatted message and is
                // shown after whatever the command printed before it failed.
                error = _engine.GetService<ExceptionOperations>().FormatException(e) + "\n";
            }
            _textOutput.OutputText(Encoding.UTF8.GetString(_output.ToArray()) + error);
            // Emptying the buffer keeps the next command from showing this command's output again.
            _output.SetLength(0);
        }

        public PyTypeInfo GetIdentifier(string name)
        {
            object value;
            // The scope is checked first, so a user variable with a builtin's name hides the
            // builtin.
            if (!_scope.TryGetVariable(name, out value) && !_engine.GetBuiltinModule().TryGetVariable(name, out value))
            {
                return new PyTypeInfo(null, name, KindOfType.Unknown);
            }
            if (value is NamespaceTracker)
            {
                return new PyTypeInfo(null, ((NamespaceTracker)value).Name, KindOfType.DotNetNamaSpace);
            }
            if (value is PythonType)
            {
                Type type = ((PythonType)value).__clrtype__();
                return new PyTypeInfo(type, name, IsPython(type) ? KindOfType.PythonClass : KindOfType.DotNetClass);
            }
            if (value is BuiltinFunction)
            {
                // Only the first target is kept; GetHelp then finds all the overloads by that
                // target's name and reflected type.
                return new PyTypeInfo(null, name, KindOfType.DotNetMethod, ((BuiltinFunction)value).Targets[0]);
            }
            KindOfType kind = value is PythonModule ? KindOfType.PythonNameSpace
                : value is PythonFunction ? KindOfType.PythonMethod
                : value == null || IsPython(value.GetType()) ? KindOfType.PythonVariable : KindOfType.DotNetVariable;
            return new PyTypeInfo(value == null ? null : value.GetType(), name, kind);
        }

        /// <summary>
        /// The names that Python's dir() gives for a name in the scope.
        /// </summary>
        internal IEnumerable<string> Dir(string name)
        {
            // The name is pasted into the code as it stands, so dir() runs on whatever expression
            // text it holds, and any error that evaluation raises reaches the caller.
            return _engine.Execute<IList<object>>("dir(" + name + ")", _scope).Cast<string>();
        }

        private static bool IsPython(Type type)
        {
            return typeof(IPythonObject).IsAssignableFrom(type) || type.Assembly == typeof(PythonType).Assembly;
        }
    }
}
