using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Hardware;

namespace MileMex.EasySet.Core.Communications
{
    /// <summary>
    /// Live values of the connected controller. While started it reads "LIVE/object/index" (a
    /// float, 4 bytes, high byte first) of every input, loop and output every 5 seconds and keeps
    /// one LiveDataHolder per object and index; 720 readings are an hour, 17280 a day.
    /// </summary>
    public class LiveDataManager
    {
        private const int PERIOD = 5000;
        private const string LiveAddress = "LIVE/";

        /// <summary>
        /// startData does nothing while this is false; the desktop sets it from its AllowStart
        /// setting.
        /// </summary>
        public bool ALLOW_START = true;

        private readonly VectorComms comms;
        /// <summary>
        /// Keyed "object/index", e.g. "AO/1"; holders stay until the manager goes.
        /// </summary>
        private readonly Dictionary<string, LiveDataHolder> holders = new Dictionary<string, LiveDataHolder>();
        private readonly object reading = new object();
        private Timer timer;

        internal LiveDataManager(VectorComms comms)
        {
            this.comms = comms;
        }

        /// <summary>
        /// Starts reading when allowed and a controller answers; longTrend keeps a day of readings
        /// per point, otherwise an hour. True when reading.
        /// </summary>
        public bool startData(bool longTrend)
        {
            HardwareBuilder builder = comms.IsConnectedToVector() ? comms.ControllerBuilder() : null;
            if (!ALLOW_START || builder == null)
                return false;
            lock (holders)
            {
                int inputs = builder.GetTotalPhysicalInputs();
                add(Objects.UI, 1, inputs);
                add(Objects.VI, inputs + 1, builder._VICOUNT);
                add(Objects.CL, 1, builder._CLCOUNT);
                add(Objects.AO, 1, builder._AOCOUNT);
                add(Objects.BO, 1, builder._DOCOUNT + builder._TRIACCOUNT);
                add(Objects.FAN, 1, builder._FANCOUNT);
                foreach (LiveDataHolder holder in holders.Values)
                {
                    if (longTrend)
                        holder.SetLongTrend();
                    else
                        holder.SetShortTrend();
                }
                if (timer == null)
                    timer = new Timer(poll, null, 0, PERIOD);
            }
            return true;
        }

        public void stopData()
        {
            lock (holders)
            {
                if (timer != null)
                    timer.Dispose();
                timer = null;
            }
        }

        public Datum[] getData(Objects type, int index)
        {
            LiveDataHolder holder = find(type, index);
            return holder == null ? new Datum[0] : holder.GetAll();
        }

        /// <summary>
        /// A default Datum while nothing was read for the point.
        /// </summary>
        public Datum getMostRecent(Objects type, int index)
        {
            LiveDataHolder holder = find(type, index);
            return holder == null ? new Datum() : holder.GetMostRecent();
        }

        public Datum getMax(Objects type, int index)
        {
            LiveDataHolder holder = find(type, index);
            return holder == null ? new Datum() : holder.GetMax();
        }

        public Datum getMin(Objects type, int index)
        {
            LiveDataHolder holder = find(type, index);
            return holder == null ? new Datum() : holder.GetMin();
        }

        public float getAverage(Objects type, int index)
        {
            LiveDataHolder holder = find(type, index);
            return holder == null ? 0 : holder.GetAverage();
        }

        public void reset(Objects type, int index)
        {
            LiveDataHolder holder = find(type, index);
            if (holder != null)
                holder.Reset();
        }

        public void resetAll()
        {
            lock (holders)
            {
                foreach (LiveDataHolder holder in holders.Values)
                    holder.Reset();
            }
        }

        /// <summary>
        /// Every reading kept, one line each after the header "Object,Index,Time,Value".
        /// </summary>
        public string getAllCSV()
        {
            StringBuilder csv = new StringBuilder("Object,Index,Time,Value");
            csv.AppendLine();
            lock (holders)
            {
                foreach (KeyValuePair<string, LiveDataHolder> holder in holders)
                {
                    string point = holder.Key.Replace('/', ',');
                    foreach (Datum datum in holder.Value.GetAll())
                        csv.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0},{1:yyyy-MM-dd HH:mm:ss},{2}", point, datum.Time, datum.Value));
                }
            }
            return csv.ToString();
        }

        private void add(Objects type, int first, int count)
        {
            for (int index = first; index < first + count; index++)
            {
                if (!holders.ContainsKey(type + "/" + index))
                    holders[type + "/" + index] = new LiveDataHolder();
            }
        }

        private LiveDataHolder find(Objects type, int index)
        {
            LiveDataHolder holder;
            lock (holders)
                holders.TryGetValue(type + "/" + index, out holder);
            return holder;
        }

        /// <summary>
        /// One reading of every point; a reading still running when the next is due lets it pass.
        /// </summary>
        private void poll(object state)
        {
            if (!Monitor.TryEnter(reading))
                return;
            try
            {
                KeyValuePair<string, LiveDataHolder>[] points;
                lock (holders)
                    points = holders.ToArray();
                foreach (KeyValuePair<string, LiveDataHolder> point in points)
                {
                    byte[] value = comms.Connection.GetData(LiveAddress + point.Key);
                    if (value == null || value.Length != 4)
                        continue;
                    byte[] single = (byte[])value.Clone();
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(single);
                    point.Value.Add(BitConverter.ToSingle(single, 0), DateTime.Now);
                }
            }
            finally
            {
                Monitor.Exit(reading);
            }
        }
    }
}
