// Stands in for the UDCP dispenser driver program (a device): it watches the driver command folder, answers each
// udcp.cmd the way Mix2Win Next's UDCP classes read it (udcp.busy while working, an INI udcp.result after), keeps the
// canister levels of the dispenses, purges and fills it is sent, and honours udcp.abort. No dispenser is driven.
namespace Stubs.Udcp
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// The dispenser driver stand-in.
    /// </summary>
    public sealed class UdcpDriverStandIn : IDisposable
    {
        private const double PurgeMl = 1;
        private readonly string folder;
        private readonly Timer timer;
        private readonly object gate = new object();

        /// <summary>
        /// Initializes a new instance answering in <paramref name="commandFolder"/> for the canisters given.
        /// </summary>
        public UdcpDriverStandIn(string commandFolder, IEnumerable<Canister> canisters)
        {
            this.folder = commandFolder;
            this.Canisters = canisters.ToList();
            this.timer = new Timer(_ => this.Poll(), null, 0, 50);
        }

        /// <summary>Gets the canisters with their levels.</summary>
        public IList<Canister> Canisters { get; }

        /// <summary>Gets the commands received, in order.</summary>
        public IList<string> Commands { get; } = new List<string>();

        /// <inheritdoc />
        public void Dispose()
        {
            this.timer.Dispose();
        }

        private static List<string> Tokens(string line)
        {
            return Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToList();
        }

        private static double Number(string value)
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        private void Poll()
        {
            var command = Path.Combine(this.folder, "udcp.cmd");
            if (!File.Exists(command) || !Monitor.TryEnter(this.gate))
            {
                return;
            }

            try
            {
                if (!File.Exists(command))
                {
                    return;
                }

                File.WriteAllText(Path.Combine(this.folder, "udcp.busy"), string.Empty);
                var text = File.ReadAllText(command);
                File.Delete(command);
                this.Commands.Add(text);
                var result = this.Execute(text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).Where(l => l != "@RUN" && l != "@END").ToList());
                var temp = Path.Combine(this.folder, "udcp.result.tmp");
                File.WriteAllText(temp, result);
                File.Move(temp, Path.Combine(this.folder, "udcp.result"));
                File.Delete(Path.Combine(this.folder, "udcp.busy"));
            }
            finally
            {
                Monitor.Exit(this.gate);
            }
        }

        private string Execute(List<string> lines)
        {
            var code = 0;
            string message = string.Empty, parameter = null;
            var extra = new StringBuilder();
            var abort = Path.Combine(this.folder, "udcp.abort");
            if (File.Exists(abort))
            {
                File.Delete(abort);
                code = 5;
            }
            else if (lines.Count > 0 && lines[0].StartsWith("@"))
            {
                var keys = lines.Select(Tokens).ToDictionary(t => t[0], t => t.Skip(1).ToList());
                var unit = keys.TryGetValue("@UNT", out var u) ? Number(u[0]) * Number(u[1]) : 1;
                var cans = keys.TryGetValue("@LQT", out var q) ? Number(q[0]) : 1;
                var byName = keys.TryGetValue("@CNT", out var shots);
                shots = byName ? shots : keys.TryGetValue("@CNX", out var x) ? x : new List<string>();
                var doses = new List<(Canister, double)>();
                for (var i = 0; i + 1 < shots.Count; i += 2)
                {
                    var canister = this.Canisters.FirstOrDefault(c => byName ? c.ColorantName == shots[i] : c.Number.ToString(CultureInfo.InvariantCulture) == shots[i]);
                    doses.Add((canister, Number(shots[i + 1]) * unit * cans));
                }

                var missing = doses.FirstOrDefault(d => d.Item1 == null || d.Item1.ContentsMl < d.Item2);
                if (doses.Any(d => d.Item1 == null || d.Item1.ContentsMl < d.Item2))
                {
                    code = 4;
                    message = "Not enough colorant in canister $1$";
                    parameter = missing.Item1?.ColorantName ?? shots.FirstOrDefault();
                }
                else
                {
                    doses.ForEach(d => d.Item1.Dose(d.Item2));
                }
            }
            else if (lines.Count > 0)
            {
                var tokens = Tokens(lines[0]);
                var numbers = tokens.Skip(1).Select(t => int.TryParse(t, out var n) ? n : 0).ToList();
                var named = this.Canisters.Where(c => numbers.Count == 0 || numbers.Contains(c.Number)).ToList();
                switch (tokens[0])
                {
                    case "PURGE":
                        named.ForEach(c => c.Dose(Math.Min(PurgeMl, c.ContentsMl)));
                        break;
                    case "FILLCANISTER":
                        var canister = this.Canisters.FirstOrDefault(c => c.Number == numbers[1]);
                        code = canister == null ? 4 : 0;
                        if (canister != null && tokens[1] != "PREPARE")
                        {
                            canister.ContentsMl = Math.Min(canister.SizeMl, (tokens[1] == "ADD" ? canister.ContentsMl : 0) + numbers[2]);
                        }

                        break;
                    case "VERSION":
                        extra.AppendLine("[Version]").AppendLine("Text1=UDCP driver stand-in 1.0");
                        break;
                    case "MACHINE_INFO":
                        extra.AppendLine("[Features]").AppendLine("Text1=Canisters " + this.Canisters.Count);
                        break;
                    case "RESET":
                    case "CLEAN":
                    case "CLEANCOL":
                    case "STIR":
                    case "STIRCOL":
                    case "SHOWSERVICEWINDOW":
                    case "RESUME_FORMULA":
                        break;
                    default:
                        code = 1;
                        break;
                }
            }

            var result = new StringBuilder();
            result.AppendLine("[General]").AppendLine("Result=" + code).AppendLine("Output=0").AppendLine("MsgResult=" + message);
            result.AppendLine("[MsgValues]").AppendLine("Count=" + (parameter == null ? 0 : 1));
            if (parameter != null)
            {
                result.AppendLine("Parm1=" + parameter);
            }

            result.AppendLine("[CanisterContents]");
            foreach (var c in this.Canisters)
            {
                var n = "Canister_" + c.Number;
                result.AppendLine($"{n}_ml={(int)c.ContentsMl}").AppendLine($"{n}_size_ml={c.SizeMl}").AppendLine($"{n}_warn_ml={c.SizeMl / 5}")
                    .AppendLine($"{n}_min_ml={c.SizeMl / 10}").AppendLine($"{n}_colorantName={c.ColorantName}").AppendLine($"{n}_dosed_ul={(int)(c.DosedMl * 1000)}");
            }

            return result.Append(extra).ToString();
        }

        /// <summary>
        /// A canister of the stand-in dispenser.
        /// </summary>
        public class Canister
        {
            /// <summary>Initializes a new instance of the <see cref="Canister"/> class.</summary>
            public Canister(int number, string colorantName, int sizeMl, double contentsMl)
            {
                this.Number = number;
                this.ColorantName = colorantName;
                this.SizeMl = sizeMl;
                this.ContentsMl = contentsMl;
            }

            /// <summary>Gets the canister number.</summary>
            public int Number { get; }

            /// <summary>Gets the colorant name.</summary>
            public string ColorantName { get; }

            /// <summary>Gets the canister size in ml.</summary>
            public int SizeMl { get; }

            /// <summary>Gets or sets the contents in ml.</summary>
            public double ContentsMl { get; set; }

            /// <summary>Gets the amount dosed in ml.</summary>
            public double DosedMl { get; private set; }

            internal void Dose(double ml)
            {
                this.ContentsMl -= ml;
                this.DosedMl += ml;
            }
        }
    }
}
