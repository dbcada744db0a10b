using System;
using System.Collections.Generic;
using System.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Hardware.Alarm;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using MileMex.EasySet.Core.Hardware.Input;
using MileMex.EasySet.Core.Hardware.Output;
using MileMex.EasySet.Core.Hardware.Plugin;
using MileMex.EasySet.Core.Hardware.TimeSchedules;
using MileMex.EasySet.Core.Hardware.User;

namespace MileMex.EasySet.Core.Communications
{
    /// <summary>
    /// Does every controller job over the current Connection, speaking only through its GetData
    /// and SetData. The addresses:
    /// "ID": product type, firmware major, minor and revision (read only);
    /// "CLOCK": year - 2000, month, day, hour, minute, second;
    /// "COPY": source and destination CopyLocations (write only);
    /// "LOCK/1" to "LOCK/3": the lock frames of UP.lockConnectionRead and lockConnectionWrite;
    /// "LIVE/object/index": a live value (see LiveDataManager);
    /// "location/object/index/parameter": one record [index, parameter, format, low, high] of
    /// a memory location, as the point collection's ConnectionWrite builds it, and
    /// "location/Plugin/type" the type of the plugin. The configuration is read from and written
    /// to RunTime.
    /// </summary>
    public class VectorComms
    {
        private const string IdAddress = "ID";
        private const string ClockAddress = "CLOCK";
        private const string CopyAddress = "COPY";
        private const string LockAddress = "LOCK/";

        /// <summary>
        /// The user-interface settings block handed to every ConnectionWrite and ConnectionRead:
        /// all zero, i.e. ByteUIValues min 1, max 0.1, no offset, resolution 1, Celsius.
        /// </summary>
        private static readonly byte[] UISettings = new byte[7];

        /// <summary>
        /// The steps that a point collection packs into one device byte with others, as triples
        /// of step index, parameter number of the record that holds them, and format: bits (0x40
        /// + bit) for flags, nibbles (0x80 low, 0x90 high) for choices. Every other step takes
        /// formatOf its point and a record of its own.
        /// </summary>
        private static readonly Dictionary<Type, int[]> SharedBytes = new Dictionary<Type, int[]>
        {
            // Byte 0: signal type, range multiplier.
            { typeof(VI), new[] { 0, 0, 0x80, 3, 0, 0x90 } },
            // Byte 0: source type and detail; byte 2: signal type, override, input number.
            { typeof(AO), new[] { 0, 0, 0x80, 1, 0, 0x90, 2, 2, 0x40, 16, 2, 0x41, 9, 2, 0x90 } },
            // Byte 0: the four flags and the control input; byte 2: parameters 2 and 3.
            { typeof(BO), new[] { 0, 0, 0x40, 9, 0, 0x41, 11, 0, 0x42, 16, 0, 0x43, 1, 0, 0x90, 2, 2, 0x80, 3, 2, 0x90 } },
            // The frames of UP.ConnectionWrite, each under its first step; frame 6 keeps bits 5
            // to 7 for its Fahrenheit bits.
            { typeof(UP), new[] { 0, 0, 0x40, 1, 0, 0x41, 2, 0, 0x42, 3, 0, 0x43, 4, 0, 0x44, 6, 0, 0x45, 7, 0, 0x46, 8, 0, 0x47,
                                  5, 5, 0x80, 15, 5, 0x44, 16, 5, 0x45, 17, 5, 0x46, 19, 5, 0x47,
                                  9, 9, 0x80, 10, 9, 0x90, 11, 11, 0x80, 12, 11, 0x90, 13, 13, 0x80, 14, 13, 0x90,
                                  20, 20, 0x40, 21, 20, 0x41, 22, 20, 0x42, 23, 20, 0x43, 24, 20, 0x44,
                                  25, 25, 0x80, 26, 25, 0x90, 27, 27, 0x80, 28, 27, 0x90 } },
        };

        /// <summary>
        /// Steps that VI and UI write with a fixed nibble format beside another step: a record
        /// with this parameter number and format also holds, in its other nibble, the step with
        /// the given parameter number, in the given format.
        /// </summary>
        private static readonly int[][] NibblePartners =
        {
            new[] { 4, 131, 5, 151 },
            new[] { 4, 132, 7, 148 },
            new[] { 6, 150, 7, 140 },
            new[] { 8, 150, 9, 140 },
        };

        /// <summary>
        /// Formats for finding a step's record: the format byte of that record changes with them.
        /// </summary>
        private const int Marker = 0x04, OtherMarker = 0x07;

        public Connection Connection { get; private set; }
        public readonly LiveDataManager LiveDataManager;

        /// <summary>
        /// Product type, firmware major, minor and revision of the controller that answered last;
        /// null while none does.
        /// </summary>
        private byte[] identity;

        /// <summary>
        /// Reads and writes the lock frames; built for the controller that answered last.
        /// </summary>
        private UP lockSettings;

        public VectorComms()
        {
            Connection = new NoConnection();
            LiveDataManager = new LiveDataManager(this);
        }

        #region Connection
        /// <summary>
        /// Stops the live data, closes the present link if another takes its place, opens the new
        /// one and asks who answers on it. A null connection counts as NoConnection.
        /// </summary>
        public void ChangeConnection(Connection connection)
        {
            LiveDataManager.stopData();
            if (connection != Connection)
                Connection.Disconnect();
            Connection = connection ?? new NoConnection();
            Connection.Connect();
            GetControllerConnected();
        }

        /// <summary>
        /// The first of the connections on which a controller answers, or null. Each is opened
        /// only for the question; the present Connection is not changed.
        /// </summary>
        public Connection ScanForConnection(Connection[] connections)
        {
            foreach (Connection connection in connections ?? new Connection[0])
            {
                bool answers = connection.Connect() && isIdentity(connection.GetData(IdAddress));
                if (connection != Connection)
                    connection.Disconnect();
                if (answers)
                    return connection;
            }
            return null;
        }

        /// <summary>
        /// Asks the controller now; true when it answers, and its product type and firmware are
        /// then known.
        /// </summary>
        public bool GetControllerConnected()
        {
            byte[] answer = Connection.IsConnected() ? Connection.GetData(IdAddress) : null;
            if (!isIdentity(answer))
            {
                identity = null;
                lockSettings = null;
                return false;
            }
            if (identity == null || !identity.SequenceEqual(answer.Take(4)))
            {
                identity = answer.Take(4).ToArray();
                lockSettings = null;
            }
            return true;
        }

        /// <summary>
        /// True while the link is open and a controller answered on it last time it was asked;
        /// no traffic.
        /// </summary>
        public bool IsConnectedToVector()
        {
            return identity != null && Connection.IsConnected();
        }

        /// <summary>
        /// 0 while no controller answers.
        /// </summary>
        public int GetFirmwareMajor()
        {
            return identity == null ? 0 : identity[1];
        }

        public int GetFirmwareMinor()
        {
            return identity == null ? 0 : identity[2];
        }

        public int GetFirmwareRevision()
        {
            return identity == null ? 0 : identity[3];
        }

        private static bool isIdentity(byte[] answer)
        {
            return answer != null && answer.Length >= 4;
        }

        /// <summary>
        /// The default profile of the controller's product type with its firmware, or null when
        /// no controller answers or its type has no profile.
        /// </summary>
        public HardwareBuilder ControllerBuilder()
        {
            byte[] known = identity;
            HardwareBuilder defaults = known == null ? null : HardwareBuilder.HardwareDefaults.FirstOrDefault(b => b.GetProductType() == known[0]);
            if (defaults == null)
                return null;
            return new HardwareBuilder(defaults).FirmwareMajor(known[1]).FirmwareMinor(known[2]).FirmwareRevision(known[3]);
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Builds the model of the controller's product type and firmware and fills it from its
        /// RunTime memory, through each point collection's ConnectionRead; includeLock also reads
        /// the lock and passwords into the model's UP. Null when no controller answers, its type
        /// has no profile, or the link fails while reading.
        /// </summary>
        public HardwareModel CreateFromController(bool includeLock)
        {
            if (!GetControllerConnected())
                return null;
            HardwareBuilder builder = ControllerBuilder();
            if (builder == null)
                return null;
            HardwareModel model = new HardwareModel(builder);
            byte[] plugin = Connection.GetData(address(CopyLocations.RunTime, "Plugin/type"));
            if (plugin != null && plugin.Length == 1 && plugin[0] != (byte)Plugins.None)
                model.pm = new PluginManager((Plugins)plugin[0]);

            // A value refused because another point was not yet read, or a step that lies
            // elsewhere once its mode is read, is taken on a later pass.
            Dictionary<string, byte[]> records = new Dictionary<string, byte[]>();
            for (int pass = 0; pass < 3; pass++)
            {
                bool settled = true;
                foreach (PointCollection pc in collections(model))
                    settled &= read(pc, records);
                if (settled)
                    break;
            }

            if (includeLock)
            {
                byte[][] frames = readLockFrames();
                if (frames != null)
                    model.upm.lockConnectionRead(frames);
            }
            return Connection.IsConnected() ? model : null;
        }

        /// <summary>
        /// True when the model is for the connected controller: same product type, firmware major
        /// and minor.
        /// </summary>
        public bool WriteCheck(HardwareModel model)
        {
            byte[] known = identity;
            return model != null && known != null && Connection.IsConnected() && model.GetProductType() == known[0]
                && model.GetFirmwareMajor() == known[1] && model.GetFirmwareMinor() == known[2];
        }

        /// <summary>
        /// Writes the model into the controller's RunTime memory: the plugin type and every
        /// record of every point collection's ConnectionWrite. False when no controller answers
        /// or a record is refused.
        /// </summary>
        public bool WriteToController(HardwareModel model)
        {
            if (model == null || !IsConnectedToVector())
                return false;
            byte type = model.pm == null ? (byte)Plugins.None : (byte)model.pm.plugin.type;
            bool written = Connection.SetData(address(CopyLocations.RunTime, "Plugin/type"), new[] { type });
            foreach (PointCollection pc in collections(model))
            {
                byte[][] rows = pc.Wizard == null ? null : pc.ConnectionWrite(UISettings, formatsOf(pc));
                if (rows == null)
                    continue;
                foreach (byte[] row in rows)
                {
                    if (row != null)
                        written &= Connection.SetData(recordAddress(pc, row[1]), row);
                }
            }
            return written;
        }

        /// <summary>
        /// The point collections of a model in the order HardwareModel.loadXML loads them: inputs,
        /// plugin, user settings and loops before the outputs, schedules and alarms.
        /// </summary>
        private static IEnumerable<PointCollection> collections(HardwareModel model)
        {
            IEnumerable<PointCollection>[] parts =
            {
                model.uim.ui, model.uim.vi, new PointCollection[] { model.pm?.plugin, model.upm }, model.clm.cls,
                model.uom.aos, model.uom.bos, model.uom.fans, model.tsm.ts, model.alm.als
            };
            return parts.Where(part => part != null).SelectMany(part => part).Where(pc => pc != null);
        }

        /// <summary>
        /// Hands pc one packet per parameter number, from its first step's to its last step's, as
        /// the device answers it: status 0, then the record [index, parameter, format, low, high]
        /// that holds the step, with the step's own parameter number and the format that decodes
        /// it; a number no step has gets an empty packet. UP and the plugins take the packets
        /// alone, the others the UI settings block first. True when every value was taken and no
        /// step moved.
        /// </summary>
        private bool read(PointCollection pc, Dictionary<string, byte[]> records)
        {
            if (pc.Wizard == null)
                return true;
            int[] formats = formatsOf(pc);
            int[][] places = locate(pc, formats);
            Dictionary<int, int> steps = new Dictionary<int, int>();
            for (int i = places.Length - 1; i >= 0; i--)
                steps[parameterNumber(pc, pc.Wizard.AdvancedSteps[i].Get())] = i;
            List<byte[]> data = new List<byte[]>();
            if (!(pc is UP || pc is Plugin))
                data.Add(UISettings);
            for (int number = steps.Keys.DefaultIfEmpty(0).Min(); number <= steps.Keys.DefaultIfEmpty(-1).Max(); number++)
            {
                int step;
                data.Add(steps.TryGetValue(number, out step) ? packet(pc, step, places[step], formats, records)
                                                             : new byte[] { 0, (byte)pc.Index, (byte)number, 0, 0, 0 });
            }
            bool taken = pc.ConnectionRead(data.ToArray());

            int[][] after = locate(pc, formatsOf(pc));
            return taken && after.Length == places.Length && after.Zip(places, (a, b) => a.SequenceEqual(b)).All(same => same);
        }

        private byte[] packet(PointCollection pc, int step, int[] place, int[] formats, Dictionary<string, byte[]> records)
        {
            byte number = (byte)parameterNumber(pc, pc.Wizard.AdvancedSteps[step].Get());
            byte[] record = place[0] < 0 ? null : kept(pc, place[0], records);
            if (record != null && record.Length == 5)
                return new byte[] { 0, (byte)pc.Index, number, place[1] < 0 ? record[2] : (byte)place[1], record[3], record[4] };
            // Nothing kept for this step: its present value, so ConnectionRead leaves it as it is,
            // or, where its format cannot carry that value, a number no step has.
            try
            {
                byte[] value = pc.findType(step, formats, UISettings);
                return new byte[] { 0, (byte)pc.Index, number, value[0], value[1], value[2] };
            }
            catch (Exception)
            {
                return new byte[] { 0, (byte)pc.Index, 0xFF, 0, 0, 0 };
            }
        }

        private byte[] kept(PointCollection pc, int parameter, Dictionary<string, byte[]> records)
        {
            string key = recordAddress(pc, parameter);
            if (!records.ContainsKey(key))
                records[key] = Connection.GetData(key);
            return records[key];
        }

        /// <summary>
        /// For each step with a parameter number, the parameter number of the record that holds
        /// it (-1 for none) and the format to decode it with (-1 for the record's own). Packed
        /// steps are in SharedBytes. Otherwise pc's ConnectionWrite decides: writing a step with
        /// another format changes the record it is written in (which for some steps depends on
        /// the values of others). A step whose class writes it with a format of its own lies in
        /// the record of its number, unless another step was found there, or in the nibble that
        /// NibblePartners name.
        /// </summary>
        private static int[][] locate(PointCollection pc, int[] formats)
        {
            int count = 0;
            while (count < pc.Wizard.AdvancedSteps.Length && parameterNumber(pc, pc.Wizard.AdvancedSteps[count].Get()) >= 0)
                count++;
            int[][] places = Enumerable.Range(0, count).Select(i => new[] { -1, -1 }).ToArray();
            int[] shared;
            SharedBytes.TryGetValue(pc.GetType(), out shared);
            for (int i = 0; shared != null && i + 2 < shared.Length; i += 3)
            {
                if (shared[i] < count)
                    places[shared[i]] = new[] { shared[i + 1], shared[i + 2] };
            }

            Dictionary<int, List<byte[]>> plain = byParameter(pc.ConnectionWrite(UISettings, (int[])formats.Clone()));
            HashSet<int> claimed = new HashSet<int>(places.Select(p => p[0]));
            for (int i = 0; i < count; i++)
            {
                if (places[i][0] >= 0 || pc.Wizard.AdvancedSteps[i].Get() is BoolArrayPoint)
                    continue;
                int[] probe = (int[])formats.Clone();
                probe[i] = formats[i] == Marker ? OtherMarker : Marker;
                Dictionary<int, List<byte[]>> marked;
                try
                {
                    marked = byParameter(pc.ConnectionWrite(UISettings, probe));
                }
                catch (Exception)
                {
                    continue;
                }
                int own = parameterNumber(pc, pc.Wizard.AdvancedSteps[i].Get());
                foreach (KeyValuePair<int, List<byte[]>> records in plain)
                {
                    List<byte[]> other;
                    marked.TryGetValue(records.Key, out other);
                    if (sameRecords(records.Value, other))
                        continue;
                    claimed.Add(records.Key);
                    if (places[i][0] < 0 || records.Key == own)
                        places[i][0] = records.Key;
                }
            }

            for (int i = 0; i < count; i++)
            {
                int own = parameterNumber(pc, pc.Wizard.AdvancedSteps[i].Get());
                if (places[i][0] < 0 && plain.ContainsKey(own) && !claimed.Contains(own))
                    places[i][0] = own;
            }
            foreach (KeyValuePair<int, List<byte[]>> records in plain)
            {
                foreach (int[] partner in NibblePartners.Where(n => n[0] == records.Key && records.Value.Any(r => r[2] == n[1])))
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (places[i][0] < 0 && parameterNumber(pc, pc.Wizard.AdvancedSteps[i].Get()) == partner[2])
                            places[i] = new[] { partner[0], partner[3] };
                    }
                }
            }
            return places;
        }

        private static Dictionary<int, List<byte[]>> byParameter(byte[][] rows)
        {
            Dictionary<int, List<byte[]>> records = new Dictionary<int, List<byte[]>>();
            foreach (byte[] row in rows ?? new byte[0][])
            {
                if (row == null)
                    continue;
                if (!records.ContainsKey(row[1]))
                    records[row[1]] = new List<byte[]>();
                records[row[1]].Add(row);
            }
            return records;
        }

        private static bool sameRecords(List<byte[]> a, List<byte[]> b)
        {
            return b != null && a.Count == b.Count && a.Zip(b, (x, y) => x.SequenceEqual(y)).All(same => same);
        }

        /// <summary>
        /// The number after the collection's parameter header ("1A 10" 10, "07 u5" 5, "UP 03" 3),
        /// or -1 for a step that is no device parameter ("1A SP", "LOCK 1").
        /// </summary>
        private static int parameterNumber(PointCollection pc, Point point)
        {
            int number;
            if (point.Parameter == null || pc.ParameterHeader == null || !point.Parameter.StartsWith(pc.ParameterHeader))
                return -1;
            return int.TryParse(point.Parameter.Substring(pc.ParameterHeader.Length).TrimStart('u'), out number) ? number : -1;
        }

        /// <summary>
        /// The format of every step: SharedBytes where pc packs it with others, else formatOf its
        /// point; the plugins write and read their flags as the numbers 0 and 1.
        /// </summary>
        private static int[] formatsOf(PointCollection pc)
        {
            int[] formats = pc.Wizard.AdvancedSteps.Select(s => pc is Plugin && s.Get() is BoolPoint ? 0x01 : formatOf(s.Get())).ToArray();
            int[] shared;
            if (SharedBytes.TryGetValue(pc.GetType(), out shared))
            {
                for (int i = 0; i + 2 < shared.Length; i += 3)
                {
                    if (shared[i] < formats.Length)
                        formats[shared[i]] = shared[i + 2];
                }
            }
            return formats;
        }

        /// <summary>
        /// The finest format of PointCollection's table that holds the point's whole range:
        /// flags 0x00, flag lists 0x09 (7) or 0x0D (8), choices 0x01; whole numbers 0x01 (0 to
        /// 255), 0x04 (-50 to 205), 0x08 (steps of 15), 0x07 (steps of 50) or 0x06 (time);
        /// decimals 0x0E (-12.7 to 12.8), 0x03 (0 to 25.5), 0x05 (0 to 100 in halves) or 0x04
        /// (whole degrees from -50 to 205).
        /// </summary>
        private static int formatOf(Point point)
        {
            if (point is BoolPoint)
                return 0x00;
            if (point is BoolArrayPoint)
                return ((BoolArrayPoint)point).isOn.Length == 7 ? 0x09 : 0x0D;
            if (point is IntPoint)
            {
                IntPoint number = (IntPoint)point;
                if (number.valueFloor >= 0 && number.valueCeiling <= 255)
                    return 0x01;
                if (number.valueFloor >= -50 && number.valueCeiling <= 205)
                    return 0x04;
                if (number.valueFloor >= 0 && number.valueCeiling <= 255 * 15)
                    return 0x08;
                if (number.valueFloor >= 0 && number.valueCeiling <= 255 * 50)
                    return 0x07;
                return 0x06;
            }
            if (point is FloatPoint)
            {
                FloatPoint number = (FloatPoint)point;
                if (number.valueFloor >= -12.7f && number.valueCeiling <= 12.8f)
                    return 0x0E;
                if (number.valueFloor >= 0 && number.valueCeiling <= 25.5f)
                    return 0x03;
                if (number.valueFloor >= 0 && number.valueCeiling <= 100)
                    return 0x05;
                return 0x04;
            }
            return 0x01;
        }

        private static string address(CopyLocations location, string place)
        {
            return (int)location + "/" + place;
        }

        private static string recordAddress(PointCollection pc, int parameter)
        {
            return address(CopyLocations.RunTime, objectOf(pc) + "/" + pc.Index + "/" + parameter);
        }

        private static Objects objectOf(PointCollection pc)
        {
            if (pc is UP) return Objects.UP;
            if (pc is UI) return Objects.UI;
            if (pc is VI) return Objects.VI;
            if (pc is CL) return Objects.CL;
            if (pc is AO) return Objects.AO;
            if (pc is BO) return Objects.BO;
            if (pc is FAN) return Objects.FAN;
            if (pc is AL) return Objects.AL;
            if (pc is TS) return Objects.TS;
            return Objects.Plugin;
        }
        #endregion

        #region Controller
        /// <summary>
        /// Copies one memory location of the controller into another: 0 when done, else the
        /// controller's or the link's error code (5: the destination cannot be written, 6: the
        /// source holds nothing).
        /// </summary>
        public int CopyMemory(CopyLocations source, CopyLocations destination)
        {
            if (Connection.SetData(CopyAddress, new[] { (byte)source, (byte)destination }))
                return 0;
            return Connection.GetLastErrorMessage();
        }

        /// <summary>
        /// Sets the controller's clock to this computer's.
        /// </summary>
        public bool UpdateControllerDatetime()
        {
            if (!IsConnectedToVector())
                return false;
            DateTime now = DateTime.Now;
            return Connection.SetData(ClockAddress, new[] { (byte)(now.Year - 2000), (byte)now.Month, (byte)now.Day,
                                                            (byte)now.Hour, (byte)now.Minute, (byte)now.Second });
        }

        /// <summary>
        /// True when the controller's parameters are locked; false also when no controller
        /// answers.
        /// </summary>
        public bool GetLockedState()
        {
            byte[][] frames = IsConnectedToVector() ? readLockFrames() : null;
            if (frames == null)
                return false;
            UP settings = lockUP();
            settings.lockConnectionRead(frames);
            return settings.getParameterLock().isOn;
        }

        /// <summary>
        /// Locks or unlocks the controller's parameters; the passwords are written back as read.
        /// </summary>
        public bool WriteControllerLockState(bool locked)
        {
            byte[][] frames = IsConnectedToVector() ? readLockFrames() : null;
            if (frames == null)
                return false;
            UP settings = lockUP();
            settings.lockConnectionRead(frames);
            settings.setParameterLock(locked);
            byte[][] rows = settings.lockConnectionWrite(frames);
            bool written = true;
            for (int i = 1; i < rows.Length; i++)
                written &= Connection.SetData(LockAddress + i, rows[i]);
            return written;
        }

        /// <summary>
        /// Frames 1 to 3 as the device answers them (status 0, then the 5-byte frame); null when
        /// one cannot be read.
        /// </summary>
        private byte[][] readLockFrames()
        {
            byte[][] frames = new byte[4][];
            for (int i = 1; i < frames.Length; i++)
            {
                byte[] frame = Connection.GetData(LockAddress + i);
                if (frame == null || frame.Length != 5)
                    return null;
                frames[i] = new byte[] { 0 }.Concat(frame).ToArray();
            }
            return frames;
        }

        private UP lockUP()
        {
            if (lockSettings == null)
                lockSettings = new UP(ControllerBuilder() ?? new HardwareBuilder());
            return lockSettings;
        }
        #endregion
    }
}
