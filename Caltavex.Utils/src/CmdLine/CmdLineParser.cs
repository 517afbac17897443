using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Caltavex.Utils.CmdLine
{
    /// <summary>
    /// Parses a command line against an XML definition of its commands and options.
    /// <para>The definition:</para>
    /// <code>
    /// &lt;cmdline&gt;
    ///   &lt;option name="help" description="Shows this text" global="true"/&gt;
    ///   &lt;option name="backupFile" args="1" argName="file" description="The backup to restore"/&gt;
    ///   &lt;option name="slgFiles" args="1+" argName="file" description="Files to send"/&gt;
    ///   &lt;command name="restore" description="Restores a backup"&gt;
    ///     &lt;use option="backupFile" required="true"/&gt;
    ///   &lt;/command&gt;
    ///   &lt;command name="" description="Runs without a command"/&gt;
    /// &lt;/cmdline&gt;
    /// </code>
    /// <para><c>option</c>: <c>args</c> is the number of arguments the option takes, "n" exactly n
    /// (default 0) or "n+" at least n; a <c>global</c> option may go with any command. <c>command</c>:
    /// its <c>use</c> children name the options it accepts, <c>required="true"</c> those it needs.
    /// The command named "" is the one in force when the command line names none.</para>
    /// <para>On the command line an option is written <c>-name</c>, followed by its
    /// arguments; the first other word is the command. Names are matched ignoring case.
    /// <see cref="Validate"/> checks the command line against the definition.</para>
    /// </summary>
    public class CmdLineParser
    {
        /// <summary>An option given on the command line, with its arguments.</summary>
        public class Option
        {
            private readonly List<string> arguments_ = new List<string>();

            internal Option(OptionDef definition)
            {
                Definition_ = definition;
            }

            internal OptionDef Definition_ { get; private set; }

            internal List<string> Arguments_
            {
                get { return arguments_; }
            }

            /// <summary>The option's name as defined.</summary>
            public string Name
            {
                get { return Definition_.Name; }
            }

            /// <summary>The number of arguments given.</summary>
            public int ArgumentCount
            {
                get { return arguments_.Count; }
            }

            /// <summary>The argument at <paramref name="index"/>.</summary>
            public string GetArgument(int index)
            {
                return arguments_[index];
            }
        }

        internal class OptionDef
        {
            public string Name;
            public string Description;
            public string ArgName;
            public int MinArgs;
            public int MaxArgs;
            public bool Global;
        }

        private class CommandDef
        {
            public string Name;
            public string Description;
            public readonly Dictionary<string, bool> Options = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        }

        private readonly string programName_;
        private readonly Dictionary<string, OptionDef> optionDefs_ = new Dictionary<string, OptionDef>(StringComparer.OrdinalIgnoreCase);
        private readonly List<CommandDef> commandDefs_ = new List<CommandDef>();
        private readonly List<Option> enabled_ = new List<Option>();
        private readonly List<string> errors_ = new List<string>();
        private string command_ = string.Empty;

        /// <summary>
        /// Reads the definition from <paramref name="definition"/> and parses <paramref name="argv"/>;
        /// when <paramref name="firstIsProgram"/> is set, argv[0] is the program's path (as in
        /// <see cref="Environment.GetCommandLineArgs"/>) and is not parsed.
        /// </summary>
        public CmdLineParser(XmlReader definition, string[] argv, bool firstIsProgram)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(definition);
            ReadDefinition_(doc.DocumentElement);
            programName_ = firstIsProgram && argv.Length > 0 ? Path.GetFileNameWithoutExtension(argv[0]) : doc.DocumentElement.GetAttribute("program");
            Parse_(argv, firstIsProgram ? 1 : 0);
        }

        /// <summary>The options given on the command line.</summary>
        public Option[] EnabledOptions
        {
            get { return enabled_.ToArray(); }
        }

        /// <summary>Whether the option was given on the command line.</summary>
        public bool IsOptionEnabled(string name)
        {
            return GetOption(name) != null;
        }

        /// <summary>The option as given on the command line; null if it was not given.</summary>
        public Option GetOption(string name)
        {
            return enabled_.Find(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The command given on the command line; "" when none was given.</summary>
        public string GetEnabledCommand()
        {
            return command_;
        }

        /// <summary>
        /// Checks the command line against the definition: known command and options, the
        /// options allowed with the command, the required options and the argument counts.
        /// </summary>
        /// <exception cref="ArgumentException">The command line is not valid; the message says why.</exception>
        public void Validate()
        {
            List<string> errors = new List<string>(errors_);
            CommandDef command = commandDefs_.Find(c => string.Equals(c.Name, command_, StringComparison.OrdinalIgnoreCase));
            if (command == null)
            {
                errors.Add(command_.Length == 0 ? "A command is required" : string.Format("Unknown command '{0}'", command_));
            }
            foreach (Option option in enabled_)
            {
                OptionDef def = option.Definition_;
                if (command != null && !def.Global && !command.Options.ContainsKey(def.Name))
                {
                    errors.Add(string.Format("Option -{0} can't be used here", def.Name));
                }
                if (option.ArgumentCount < def.MinArgs)
                {
                    errors.Add(string.Format("Option -{0} needs {1} argument(s)", def.Name, def.MinArgs));
                }
            }
            if (command != null)
            {
                foreach (KeyValuePair<string, bool> use in command.Options)
                {
                    if (use.Value && !IsOptionEnabled(use.Key))
                    {
                        errors.Add(string.Format("Option -{0} is required", use.Key));
                    }
                }
            }
            if (errors.Count > 0)
            {
                throw new ArgumentException(string.Join(Environment.NewLine, errors.ToArray()) + Environment.NewLine + GetDefaultHelpString());
            }
        }

        /// <summary>The usage text written from the definition.</summary>
        public string GetDefaultHelpString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Usage: {0} [command] [options]", programName_).AppendLine();
            foreach (CommandDef command in commandDefs_)
            {
                text.AppendLine();
                text.AppendFormat("{0}  {1}", command.Name.Length == 0 ? "(no command)" : command.Name, command.Description).AppendLine();
                foreach (KeyValuePair<string, bool> use in command.Options)
                {
                    AppendOption_(text, optionDefs_[use.Key], use.Value);
                }
            }
            text.AppendLine();
            text.AppendLine("Options for every command:");
            foreach (OptionDef def in optionDefs_.Values)
            {
                if (def.Global)
                {
                    AppendOption_(text, def, false);
                }
            }
            return text.ToString();
        }

        private static void AppendOption_(StringBuilder text, OptionDef def, bool required)
        {
            string args = def.MaxArgs == 0 ? string.Empty : " <" + (def.ArgName.Length == 0 ? "arg" : def.ArgName) + ">" + (def.MaxArgs > 1 ? "..." : string.Empty);
            text.AppendFormat("  -{0}{1}{2}  {3}", def.Name, args, required ? " (required)" : string.Empty, def.Description).AppendLine();
        }

        private void ReadDefinition_(XmlElement root)
        {
            foreach (XmlElement element in root.GetElementsByTagName("option"))
            {
                string args = element.GetAttribute("args");
                bool open = args.EndsWith("+");
                int count = args.Length == 0 ? 0 : int.Parse(args.TrimEnd('+'));
                OptionDef def = new OptionDef
                {
                    Name = element.GetAttribute("name"),
                    Description = element.GetAttribute("description"),
                    ArgName = element.GetAttribute("argName"),
                    MinArgs = count,
                    MaxArgs = open ? int.MaxValue : count,
                    Global = element.GetAttribute("global") == "true",
                };
                optionDefs_.Add(def.Name, def);
            }
            foreach (XmlElement element in root.GetElementsByTagName("command"))
            {
                CommandDef command = new CommandDef { Name = element.GetAttribute("name"), Description = element.GetAttribute("description") };
                foreach (XmlElement use in element.GetElementsByTagName("use"))
                {
                    string name = use.GetAttribute("option");
                    if (!optionDefs_.ContainsKey(name))
                    {
                        throw new XmlException(string.Format("Command '{0}' uses the undefined option '{1}'", command.Name, name));
                    }
                    command.Options.Add(name, use.GetAttribute("required") == "true");
                }
                commandDefs_.Add(command);
            }
        }

        private void Parse_(string[] argv, int start)
        {
            Option current = null;
            bool commandSeen = false;
            for (int i = start; i < argv.Length; i++)
            {
                string word = argv[i];
                if (word.Length > 1 && word[0] == '-')
                {
                    OptionDef def;
                    current = null;
                    if (!optionDefs_.TryGetValue(word.Substring(1), out def))
                    {
                        errors_.Add(string.Format("Unknown option '{0}'", word));
                    }
                    else if (GetOption(def.Name) != null)
                    {
                        errors_.Add(string.Format("Option -{0} is given twice", def.Name));
                    }
                    else
                    {
                        current = new Option(def);
                        enabled_.Add(current);
                    }
                }
                else if (current != null && current.ArgumentCount < current.Definition_.MaxArgs)
                {
                    current.Arguments_.Add(word);
                }
                else if (!commandSeen)
                {
                    commandSeen = true;
                    command_ = word;
                }
                else
                {
                    errors_.Add(string.Format("Unexpected argument '{0}'", word));
                }
            }
        }
    }
}
