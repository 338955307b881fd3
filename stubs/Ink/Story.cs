// Stand-in for ink's runtime (Ink.Runtime.Story; the real runtime is not rebuilt here).
// It reads a small subset of ink's SOURCE syntax (not compiled JSON):
//   VAR/CONST name = value (string in quotes, int, float, bool), ~ name = expr (literals, variables, + and -),
//   knots "== name ==" / "=== name ===", diverts "-> name", "-> END", "-> DONE", text lines with tags
//   ("text # a # b", tag-only lines "# a" give an empty currentText), inline {name} printing of a variable or a literal,
//   choices "* [text]" (once-only) and "+ [text]" (sticky) with the lines below them until the next choice or
//   gather "-", and the gather "- text" that goes on after the choices. Comments "//" on their own line.
// Choices are flat (no nested ** choices), no conditions, no functions, no stitches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace Ink.Runtime
{
    /// <summary>
    /// ink's Choice also has a public index property giving the choice's position in
    /// currentChoices. This stub's Choice has no index, so callers have only its place in the list.
    /// </summary>
    public class Choice
    {
        public string text;
        internal int target;   // first instruction of the choice's body
        internal int source;   // the choice instruction (once-only choices remember it)
    }

    public class VariablesState
    {
        readonly Story _story;
        internal VariablesState(Story story) { _story = story; }

        public object this[string variableName]
        {
            get
            {
                object v;
                return _story.vars.TryGetValue(variableName, out v) ? v : null;
            }
            set
            {
                // Unlike ink, which throws a StoryException when a variable not declared in the
                // story is set and refuses a null value, this stub stores any name, including new
                // ones, and turns null into an empty string.
                _story.vars[variableName] = value ?? "";
            }
        }
    }

    public class StoryState
    {
        readonly Story _story;
        internal StoryState(Story story) { _story = story; }

        /// <summary>
        /// The JSON written here is this stub's own layout: pointer, flags, current text and tags,
        /// variables, spent choices and open choices. It is not ink's saved-state format, so state
        /// from one cannot be loaded by the other.
        /// </summary>
        public string ToJson()
        {
            var o = new JsonObject();
            o["pointer"] = _story.pointer;
            o["ended"] = _story.ended;
            o["canContinue"] = _story.canContinue;
            o["text"] = _story.currentText;
            o["tags"] = new JsonArray(_story.currentTags.Select(t => (JsonNode)JsonValue.Create(t)).ToArray());
            var vars = new JsonObject();
            foreach (var kv in _story.vars)
                vars[kv.Key] = Story.ValueToJson(kv.Value);
            o["variables"] = vars;
            o["chosen"] = new JsonArray(_story.chosenOnce.Select(c => (JsonNode)JsonValue.Create(c)).ToArray());
            var choices = new JsonArray();
            foreach (var c in _story.currentChoices)
                choices.Add(new JsonObject { ["text"] = c.text, ["target"] = c.target, ["source"] = c.source });
            o["choices"] = choices;
            return o.ToJsonString();
        }

        public void LoadJson(string json)
        {
            var o = JsonNode.Parse(json).AsObject();
            _story.pointer = (int)o["pointer"];
            _story.ended = (bool)o["ended"];
            _story.canContinue = (bool)o["canContinue"];
            _story.currentText = (string)o["text"];
            _story.currentTags = o["tags"].AsArray().Select(t => (string)t).ToList();
            _story.vars.Clear();
            foreach (var kv in o["variables"].AsObject())
                _story.vars[kv.Key] = Story.ValueFromJson(kv.Value);
            _story.chosenOnce = new HashSet<int>(o["chosen"].AsArray().Select(c => (int)c));
            _story.currentChoices = new List<Choice>();
            foreach (var c in o["choices"].AsArray())
            {
                _story.currentChoices.Add(new Choice
                {
                    text = (string)c["text"],
                    target = (int)c["target"],
                    source = (int)c["source"]
                });
            }
        }
    }

    public class StoryException : Exception
    {
        public StoryException(string message) : base(message) { }
    }

    public class Story
    {
        enum Op { Text, Assign, Divert, Choice, Gather, Jump, End }

        class Instr
        {
            public Op op;
            public string text = "";          // Text: the line; Choice: the choice's text; Assign: the expression
            public List<string> tags = new List<string>();
            public string name;               // Assign: variable; Divert: target knot
            public int target = -1;           // Jump / Divert resolved
            public int nextChoice = -1;       // Choice: next choice of the same block
            public bool sticky;               // Choice "+"
            public int line;                  // source line number, for errors
        }

        readonly List<Instr> code = new List<Instr>();
        readonly Dictionary<string, int> knots = new Dictionary<string, int>();

        internal Dictionary<string, object> vars = new Dictionary<string, object>();
        internal HashSet<int> chosenOnce = new HashSet<int>();
        internal int pointer;
        internal bool ended;

        public bool canContinue { get; internal set; }
        public string currentText { get; internal set; } = "";
        public List<string> currentTags { get; internal set; } = new List<string>();
        public List<Choice> currentChoices { get; internal set; } = new List<Choice>();
        public VariablesState variablesState { get; }
        public StoryState state { get; }

        public Story(string inkSource)
        {
            variablesState = new VariablesState(this);
            state = new StoryState(this);
            Parse(inkSource ?? "");
            pointer = 0;
            // A story whose top has no content starts in its first knot.
            if (code.Count > 0 && code[0].op == Op.End && knots.Count > 0)
                pointer = knots.Values.Min();
            LookAhead();
        }

        // ---------------------------------------------------------------- running

        public string Continue()
        {
            if (!canContinue)
                throw new StoryException("Can't continue: no more content, or choices to make first.");

            currentTags = new List<string>();
            currentText = "";
            int guard = 0;
            while (true)
            {
                if (++guard > 100000)
                    throw new StoryException("Endless loop in the story.");
                Instr ins = code[pointer];
                if (ins.op == Op.Text)
                {
                    string text = Interpolate(ins.text, ins.line).Trim();
                    currentText = text.Length > 0 ? text + "\n" : "";
                    currentTags = new List<string>(ins.tags);
                    pointer++;
                    break;
                }
                if (!StepControl(ins))
                    break;
            }
            LookAhead();
            return currentText;
        }

        public void ChooseChoiceIndex(int choiceIdx)
        {
            if (choiceIdx < 0 || choiceIdx >= currentChoices.Count)
                throw new StoryException("Choice out of range: " + choiceIdx);
            Choice c = currentChoices[choiceIdx];
            if (!code[c.source].sticky)
                chosenOnce.Add(c.source);
            pointer = c.target;
            currentChoices = new List<Choice>();
            LookAhead();
        }

        // Runs the control instructions (variables, diverts, gathers) up to the next line, the next choices or the end.
        void LookAhead()
        {
            canContinue = false;
            currentChoices = new List<Choice>();
            int guard = 0;
            while (!ended)
            {
                if (++guard > 100000)
                    throw new StoryException("Endless loop in the story.");
                Instr ins = code[pointer];
                if (ins.op == Op.Text)
                {
                    canContinue = true;
                    return;
                }
                if (ins.op == Op.Choice)
                {
                    for (int i = pointer; i >= 0; i = code[i].nextChoice)
                    {
                        Instr ch = code[i];
                        if (!ch.sticky && chosenOnce.Contains(i))
                            continue;
                        currentChoices.Add(new Choice
                        {
                            text = Interpolate(ch.text, ch.line).Trim(),
                            target = i + 1,
                            source = i
                        });
                    }
                    if (currentChoices.Count == 0)
                        ended = true; // ran out of choices: the story ends here
                    return;
                }
                if (!StepControl(ins))
                    return;
            }
        }

        // One control instruction; false when the story ended.
        bool StepControl(Instr ins)
        {
            switch (ins.op)
            {
                case Op.Assign:
                    vars[ins.name] = Evaluate(ins.text, ins.line);
                    pointer++;
                    return true;
                case Op.Divert:
                case Op.Jump:
                    pointer = ins.target;
                    return true;
                case Op.Gather:
                    pointer++;
                    return true;
                case Op.End:
                    ended = true;
                    canContinue = false;
                    return false;
                default:
                    throw new StoryException("Unexpected instruction at line " + ins.line);
            }
        }

        string Interpolate(string text, int line)
        {
            if (text.IndexOf('{') < 0)
                return text;
            var sb = new System.Text.StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                int open = text.IndexOf('{', i);
                if (open < 0) { sb.Append(text, i, text.Length - i); break; }
                int close = text.IndexOf('}', open);
                if (close < 0) { sb.Append(text, i, text.Length - i); break; }
                sb.Append(text, i, open - i);
                string name = text.Substring(open + 1, close - open - 1).Trim();
                sb.Append(ValueToString(Term(name, line))); // a variable or a literal, as ink prints it ({0} prints 0)
                i = close + 1;
            }
            return sb.ToString();
        }

        static string ValueToString(object v)
        {
            if (v is bool b) return b ? "true" : "false";
            if (v is float f) return f.ToString(CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- expressions

        object Evaluate(string expr, int line)
        {
            // terms joined by + and - (outside quotes), evaluated left to right
            var terms = new List<string>();
            var ops = new List<char>();
            int start = 0;
            bool inQuote = false;
            for (int i = 0; i < expr.Length; i++)
            {
                char c = expr[i];
                if (c == '"') inQuote = !inQuote;
                else if (!inQuote && (c == '+' || c == '-') && i > start && expr.Substring(start, i - start).Trim().Length > 0)
                {
                    terms.Add(expr.Substring(start, i - start));
                    ops.Add(c);
                    start = i + 1;
                }
            }
            terms.Add(expr.Substring(start));

            object acc = Term(terms[0], line);
            for (int k = 0; k < ops.Count; k++)
            {
                object rhs = Term(terms[k + 1], line);
                if (acc is string || rhs is string)
                {
                    if (ops[k] == '-') throw new StoryException("Can't subtract strings at line " + line);
                    acc = ValueToString(acc) + ValueToString(rhs);
                }
                else if (acc is float || rhs is float)
                {
                    float a = Convert.ToSingle(acc), b = Convert.ToSingle(rhs);
                    acc = ops[k] == '+' ? a + b : a - b;
                }
                else
                {
                    int a = Convert.ToInt32(acc), b = Convert.ToInt32(rhs);
                    acc = ops[k] == '+' ? a + b : a - b;
                }
            }
            return acc;
        }

        object Term(string t, int line)
        {
            t = t.Trim();
            object lit;
            if (TryLiteral(t, out lit))
                return lit;
            object v;
            if (vars.TryGetValue(t, out v))
                return v;
            throw new StoryException("Unknown variable or value '" + t + "' at line " + line);
        }

        static bool TryLiteral(string t, out object value)
        {
            value = null;
            if (t.Length >= 2 && t[0] == '"' && t[t.Length - 1] == '"') { value = t.Substring(1, t.Length - 2); return true; }
            if (t == "true") { value = true; return true; }
            if (t == "false") { value = false; return true; }
            int i;
            if (int.TryParse(t, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) { value = i; return true; }
            float f;
            if (t.Contains('.') && float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) { value = f; return true; }
            return false;
        }

        internal static JsonNode ValueToJson(object v)
        {
            if (v is bool b) return new JsonObject { ["b"] = b };
            if (v is int i) return new JsonObject { ["i"] = i };
            if (v is float f) return new JsonObject { ["f"] = f };
            return new JsonObject { ["s"] = ValueToString(v) };
        }

        internal static object ValueFromJson(JsonNode n)
        {
            var o = n.AsObject();
            if (o.ContainsKey("b")) return (bool)o["b"];
            if (o.ContainsKey("i")) return (int)o["i"];
            if (o.ContainsKey("f")) return (float)o["f"];
            return (string)o["s"];
        }

        // ---------------------------------------------------------------- parsing

        void Parse(string source)
        {
            var pendingJumps = new List<Instr>();   // ends of choice bodies, resolved at the gather (or the knot's end)
            var diverts = new List<Instr>();
            int lastChoice = -1;                     // last choice of the open block
            string[] lines = source.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

            void CloseBlock(int target)
            {
                foreach (var j in pendingJumps) j.target = target;
                pendingJumps.Clear();
                lastChoice = -1;
            }

            void EndKnot(int lineNo)
            {
                var end = new Instr { op = Op.End, line = lineNo };
                code.Add(end);
                CloseBlock(code.Count - 1);
            }

            void AddContent(string content, int lineNo)
            {
                // "text # a # b -> target", "# tag", "-> target"
                content = content.Trim();
                if (content.Length == 0) return;
                string divert = null;
                int arrow = content.LastIndexOf("->", StringComparison.Ordinal);
                if (arrow >= 0)
                {
                    divert = content.Substring(arrow + 2).Trim();
                    content = content.Substring(0, arrow).Trim();
                }
                if (content.Length > 0)
                {
                    var parts = content.Split('#');
                    var ins = new Instr { op = Op.Text, text = parts[0].Trim(), line = lineNo };
                    for (int p = 1; p < parts.Length; p++)
                    {
                        string tag = parts[p].Trim();
                        if (tag.Length > 0) ins.tags.Add(tag);
                    }
                    code.Add(ins);
                }
                if (divert != null)
                {
                    if (divert == "END" || divert == "DONE")
                        code.Add(new Instr { op = Op.End, line = lineNo });
                    else
                    {
                        var d = new Instr { op = Op.Divert, name = divert, line = lineNo };
                        code.Add(d);
                        diverts.Add(d);
                    }
                }
            }

            for (int n = 0; n < lines.Length; n++)
            {
                int lineNo = n + 1;
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("//", StringComparison.Ordinal) || line.StartsWith("INCLUDE", StringComparison.Ordinal))
                    continue;

                if (line.StartsWith("VAR ", StringComparison.Ordinal) || line.StartsWith("CONST ", StringComparison.Ordinal))
                {
                    string decl = line.Substring(line.IndexOf(' ') + 1);
                    int eq = decl.IndexOf('=');
                    if (eq < 0) throw new StoryException("VAR without value at line " + lineNo);
                    string name = decl.Substring(0, eq).Trim();
                    object value;
                    if (!TryLiteral(decl.Substring(eq + 1).Trim(), out value))
                        throw new StoryException("VAR value not understood at line " + lineNo);
                    vars[name] = value;
                    continue;
                }

                if (line.StartsWith("==", StringComparison.Ordinal))
                {
                    EndKnot(lineNo);
                    string name = line.Trim('=', ' ');
                    if (name.StartsWith("function ", StringComparison.Ordinal))
                        throw new StoryException("Functions are not supported by this stand-in (line " + lineNo + ")");
                    knots[name] = code.Count;
                    continue;
                }

                if (line.StartsWith("~", StringComparison.Ordinal))
                {
                    string stmt = line.Substring(1).Trim();
                    int eq = stmt.IndexOf('=');
                    if (eq < 0) throw new StoryException("Only assignments are supported after ~ (line " + lineNo + ")");
                    code.Add(new Instr { op = Op.Assign, name = stmt.Substring(0, eq).Trim(), text = stmt.Substring(eq + 1).Trim(), line = lineNo });
                    continue;
                }

                if (line[0] == '*' || line[0] == '+')
                {
                    bool sticky = line[0] == '+';
                    string rest = line.Substring(1).Trim();
                    if (rest.StartsWith("*") || rest.StartsWith("+"))
                        throw new StoryException("Nested choices are not supported by this stand-in (line " + lineNo + ")");
                    // the end of the previous choice's body goes to the gather
                    if (lastChoice >= 0)
                    {
                        var jump = new Instr { op = Op.Jump, line = lineNo };
                        code.Add(jump);
                        pendingJumps.Add(jump);
                    }
                    // choice text: before [ + inside [ ]; output: before [ + after ]
                    string divert = null;
                    int arrow = rest.LastIndexOf("->", StringComparison.Ordinal);
                    if (arrow >= 0)
                    {
                        divert = rest.Substring(arrow);
                        rest = rest.Substring(0, arrow);
                    }
                    string choiceText, output;
                    int ob = rest.IndexOf('['), cb = rest.IndexOf(']');
                    if (ob >= 0 && cb > ob)
                    {
                        choiceText = rest.Substring(0, ob) + rest.Substring(ob + 1, cb - ob - 1);
                        output = (rest.Substring(0, ob) + rest.Substring(cb + 1)).Trim();
                    }
                    else
                    {
                        choiceText = rest;
                        output = rest.Trim();
                    }
                    var ch = new Instr { op = Op.Choice, text = choiceText.Trim(), sticky = sticky, line = lineNo };
                    code.Add(ch);
                    if (lastChoice >= 0) code[lastChoice].nextChoice = code.Count - 1;
                    lastChoice = code.Count - 1;
                    AddContent(output + (divert != null ? " " + divert : ""), lineNo);
                    continue;
                }

                if (line[0] == '-' && !line.StartsWith("->", StringComparison.Ordinal))
                {
                    // gather: closes the open choice block; its content goes on
                    code.Add(new Instr { op = Op.Gather, line = lineNo });
                    CloseBlock(code.Count - 1);
                    string rest = line.TrimStart('-').Trim();
                    if (rest.StartsWith("(", StringComparison.Ordinal) && rest.IndexOf(')') > 0)
                        rest = rest.Substring(rest.IndexOf(')') + 1).Trim(); // label ignored
                    AddContent(rest, lineNo);
                    continue;
                }

                AddContent(line, lineNo);
            }
            EndKnot(lines.Length);

            foreach (var d in diverts)
            {
                int target;
                if (!knots.TryGetValue(d.name, out target))
                    throw new StoryException("Divert to an unknown knot '" + d.name + "' at line " + d.line);
                d.target = target;
            }
        }
    }
}
