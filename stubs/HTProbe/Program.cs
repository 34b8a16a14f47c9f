// Stand-in for the humidity/temperature probe (the device Obdalio.Business.THModule drives). It
// answers its serial protocol on a port, normally one end of a socat pseudo-terminal pair:
//   request  "{F<addr><CMD>[ <args>]}" + CR LF LF, reply one line "{F<addr><cmd> <data>}" + CR
//   RDD            live data: ";"-separated fields, 1-3 humidity value/unit/alarm, 5-7 temperature
//                  value/unit/alarm, 15 firmware version, 16 serial number
//   ERD 0;a;n;     registers a..a+n-1 joined;  EWR 0;a;f1;f2;...;  fields to registers a, a+1, ...
//                  (an empty field leaves its register)  -> "OK"
//   HCA 0;t;op;r;  calibration: op 0 prepare (reference r), 1 confirm, 2 restore, 3 delete -> "OK"
// Humidity and temperature move (slow waves plus noise); a stored humidity calibration (count at
// register 1759, measured values at 678, standard values at 878) is applied to the humidity.
// Usage: HTProbe <port> [serial number] [firmware version]
using System.Globalization;
using System.IO.Ports;
using System.Text;

namespace HTProbe
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: HTProbe <port> [serial number] [firmware version]");
                return 2;
            }
            // one pass over every reply path first (JIT), so the first replies come as quickly as later ones
            var warmUp = new Probe("0", "0");
            foreach (var request in new[] { "99HCA 0;1;0;10.00;", "99EWR 0;678;412000004248000042B40000;", "99EWR 0;878;412000004248000042B40000;", "99EWR 0;1759;003;", "99ERD 0;678;6;", "99RDD" })
                warmUp.Answer(request);
            var probe = new Probe(args.Length > 1 ? args[1] : "HTP00001", args.Length > 2 ? args[2] : "HC2A-S V1.7");
            using var port = new SerialPort(args[0], 19200, Parity.None, 8, StopBits.One) { ReadTimeout = 500, Encoding = Encoding.ASCII };
            port.Open();
            Console.WriteLine($"HT probe {probe.SN} on {args[0]}");
            var buffer = new StringBuilder();
            while (true)
            {
                int b;
                try
                {
                    b = port.ReadByte();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                if (b < 0) break;
                buffer.Append((char)b);
                var text = buffer.ToString();
                var start = text.IndexOf("{F", StringComparison.Ordinal);
                var end = start < 0 ? -1 : text.IndexOf('}', start);
                if (end < 0) continue;
                buffer.Clear();
                var reply = probe.Answer(text.Substring(start + 2, end - start - 2));
                if (reply != null)
                    port.Write(reply + "\r");
            }
            return 0;
        }
    }

    public class Probe
    {
        private readonly Dictionary<int, string> _Registers = new Dictionary<int, string>();
        private readonly DateTime _Start = DateTime.Now;
        private readonly Random _Random = new Random();
        public string SN { get; }
        public string Version { get; }

        public Probe(string sn, string version)
        {
            SN = sn;
            Version = version;
            _Registers[1759] = "000";
        }

        /// <summary>body: "&lt;addr&gt;&lt;CMD&gt;[ &lt;args&gt;]"; null for what the probe does not know.</summary>
        public string Answer(string body)
        {
            var i = 0;
            while (i < body.Length && char.IsDigit(body[i])) i++;
            var address = body.Substring(0, i);
            var rest = body.Substring(i);
            var space = rest.IndexOf(' ');
            var cmd = (space < 0 ? rest : rest.Substring(0, space)).ToUpperInvariant();
            var fields = space < 0 ? new string[0] : rest.Substring(space + 1).Split(';');
            string data;
            switch (cmd)
            {
                case "RDD": data = LiveData(); break;
                case "ERD": data = Read(fields); break;
                case "EWR": data = Write(fields); break;
                case "HCA": data = Calibrate(fields); break;
                default: return null;
            }
            return data == null ? null : $"{{F{address}{cmd.ToLowerInvariant()} {data}}}";
        }

        private string LiveData()
        {
            var t = (DateTime.Now - _Start).TotalSeconds;
            var humidity = Calibrated(45 + 5 * Math.Sin(t / 20) + 0.05 * (_Random.NextDouble() - 0.5));
            var temperature = 23 + 0.5 * Math.Sin(t / 30) + 0.01 * (_Random.NextDouble() - 0.5);
            var f = new string[17];
            f[0] = "001";
            f[1] = humidity.ToString("F2", CultureInfo.InvariantCulture);
            f[2] = "%RH";
            f[3] = (humidity > 100 || humidity < 0).ToString();
            f[4] = "=";
            f[5] = temperature.ToString("F2", CultureInfo.InvariantCulture);
            f[6] = "C";
            f[7] = (temperature > 100 || temperature < -50).ToString();
            for (int k = 8; k < 15; k++) f[k] = "0";
            f[15] = Version;
            f[16] = SN;
            return string.Join(";", f) + ";";
        }

        /// <summary>Linear between the stored (measured → standard) humidity points, beyond them the nearest pair.</summary>
        private double Calibrated(double measured)
        {
            if (!int.TryParse(Register(1759), out var count) || count < 2) return measured;
            var m = Floats(Register(678), count);
            var s = Floats(Register(878), count);
            if (m.Count < count || s.Count < count) return measured;
            var order = Enumerable.Range(0, count).OrderBy(k => m[k]).ToArray();
            var j = 1;
            while (j < count - 1 && measured > m[order[j]]) j++;
            int a = order[j - 1], b = order[j];
            if (m[b] == m[a]) return measured;
            return s[a] + (measured - m[a]) * (s[b] - s[a]) / (m[b] - m[a]);
        }

        private static List<float> Floats(string hex, int count)
        {
            var list = new List<float>();
            for (int k = 0; k + 8 <= hex.Length && list.Count < count; k += 8)
            {
                var bytes = Convert.FromHexString(hex.Substring(k, 8));
                if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
                list.Add(BitConverter.ToSingle(bytes, 0));
            }
            return list;
        }

        private string Register(int address) => _Registers.TryGetValue(address, out var v) ? v : string.Empty;

        private string Read(string[] f)
        {
            if (f.Length < 3 || !int.TryParse(f[1], out var address) || !int.TryParse(f[2], out var count)) return "ERR";
            var sb = new StringBuilder();
            for (int k = 0; k < count; k++) sb.Append(Register(address + k));
            return sb.ToString();
        }

        private string Write(string[] f)
        {
            if (f.Length < 3 || !int.TryParse(f[1], out var address)) return "ERR";
            // the field after the last ';' is empty and not a register
            for (int k = 2; k < f.Length - 1; k++)
                if (f[k].Length > 0) _Registers[address + k - 2] = f[k];
            return "OK";
        }

        private string Calibrate(string[] f)
        {
            if (f.Length < 3) return "ERR";
            switch (f[2])
            {
                case "2":
                case "3":
                    _Registers[1759] = "000";
                    break;
            }
            return "OK";
        }
    }
}
