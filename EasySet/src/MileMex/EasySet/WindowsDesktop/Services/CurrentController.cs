/*
 * Keeps one application-wide hardware model and, for each category of its points (user parameters,
 * inputs, outputs, control loops, functions, alarms, schedules, plugin), an observable list of
 * ProgramItem entries. Each entry pairs a point with a display name, a sub-name and an HTML page
 * under controller\tcx2. The static constructor creates a default TCX2 model but leaves the lists
 * empty. Either CreateCurrentController overload swaps in a model, replaces every list with a new
 * instance, fills the lists through FillLists and then raises OnCreated. UpdateNames later
 * refreshes sub-names by position, so it depends on the order in which FillLists adds items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telerik.Windows.Diagrams.Core;
using MileMex.EasySet.Core;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Hardware.Alarm;
using MileMex.EasySet.Core.Hardware.ControlLoops;
using MileMex.EasySet.Core.Hardware.Input;
using MileMex.EasySet.Core.Hardware.Output;
using MileMex.EasySet.Core.Hardware.Plugin;
using MileMex.EasySet.Core.Hardware.TimeSchedules;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.ViewModel;
using Properties = MileMex.EasySet.WindowsDesktop.Properties;

namespace MileMex.EasySet.WindowsDesktop.Services
{
    public static class CurrentController
    {
        /// <summary>
        /// Runs on first use of any member: it copies ALLOW_START from user settings, then builds a
        /// default TCX2 model so HardwareModel points at it from the start; the category lists are
        /// not filled here.
        /// </summary>
        static CurrentController()
        {
            ContentController = new ContentController();
            ContentController.VectorComms.LiveDataManager.ALLOW_START = Properties.Settings.Default.AllowStart;

            // default tcx2
            ContentController.CreateHardware(new HardwareBuilder().ProductSeries(Hardware.ProductSeries.TCX2));

            HardwareModel = ContentController.Current;
        }

        /// <summary>
        /// A public delegate field rather than an event, so any code can replace or invoke it;
        /// ShowTreeMenu raises it with a null sender.
        /// </summary>
        public static EventHandler ShowMenu;

        #region Events

        /// <summary>
        /// Raised with a null sender and null args only after a create call has filled the new
        /// lists, so handlers can rebind to the new collection instances.
        /// </summary>
        public static event EventHandler OnCreated;

        public static event EventHandler OnTitleChanged;

        #endregion


        public static HardwareModel HardwareModel { get; set; }

        public static ContentController ContentController { get; set; }

        public static bool IsTimeOnEdition { get; set; }

        /// <summary>
        /// Each list is replaced by a new instance on every create call and on FillLists(true), so
        /// views still bound to the old instance keep showing the old items until they rebind.
        /// </summary>
        public static ObservableCollection<ProgramItem> UserParameters { get; set; } = new ObservableCollection<ProgramItem>();

        public static ObservableCollection<ProgramItem> Inputs { get; set; } = new ObservableCollection<ProgramItem>();

        public static ObservableCollection<ProgramItem> Outputs { get; set; } = new ObservableCollection<ProgramItem>();

        public static ObservableCollection<ProgramItem> ControlLoops { get; set; } = new ObservableCollection<ProgramItem>();

        public static ObservableCollection<ProgramItem> Functions { get; set; } = new ObservableCollection<ProgramItem>();

        public static ObservableCollection<ProgramItem> Alarms { get; set; } = new ObservableCollection<ProgramItem>();

        public static ObservableCollection<ProgramItem> Scheduling { get; set; } = new ObservableCollection<ProgramItem>();

        public static ObservableCollection<ProgramItem> Plugins { get; set; } = new ObservableCollection<ProgramItem>();


        public static void ShowTreeMenu()
        {
            ShowMenu?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Lists are replaced before FillLists runs because FillLists without isUpdate appends, so
        /// reusing the old lists would duplicate every item.
        /// </summary>
        public static void CreateCurrentController(HardwareBuilder chosenDefault)
        {
            UserParameters = new ObservableCollection<ProgramItem>();
            Inputs = new ObservableCollection<ProgramItem>();
            ControlLoops = new ObservableCollection<ProgramItem>();
            Outputs = new ObservableCollection<ProgramItem>();
            Functions = new ObservableCollection<ProgramItem>();
            Alarms = new ObservableCollection<ProgramItem>();
            Scheduling = new ObservableCollection<ProgramItem>();
            Plugins = new ObservableCollection<ProgramItem>();

            ContentController.CreateHardware(chosenDefault);
            HardwareModel = ContentController.Current;
            FillLists();

            MainViewModel.updateVersioningDisplay();

            //Copy dataContext to Main Window
            OnCreated?.Invoke(null, null);
        }

        /// <summary>
        /// Refreshes only SubName and matches items to points by position: item i in each list must
        /// come from the i-th point, in the same order FillLists added them. Functions and the
        /// plugin item are not touched. The lists must already be filled, since First throws on an
        /// empty UserParameters.
        /// </summary>
        public static void UpdateNames()
        {
            HardwareModel hardware = ContentController.Current;

            UserParameters.First().SubName = hardware.upm.GetName();

            // FillLists adds universal inputs first, then virtual ones, so concatenating ui then
            // vi reproduces that order; with 8 UIs, for example, Inputs[8] pairs with vi[0].
            List<PointCollection> UIandVIs = new List<PointCollection>(hardware.uim.ui);
            UIandVIs.AddRange(hardware.uim.vi);
            for (int i = 0; i < Inputs.Count; i++)
            {
                Inputs[i].SubName = UIandVIs[i].GetName();
            }



            // Outputs follow the same scheme: aos, then bos, then fans, matching the order in
            // which FillLists appends them.
            List<PointCollection> AOandBOsandFans = new List<PointCollection>(hardware.uom.aos);
            AOandBOsandFans.AddRange(hardware.uom.bos);
            AOandBOsandFans.AddRange(hardware.uom.fans);
            for (int i = 0; i < Outputs.Count; i++)
            {
                Outputs[i].SubName = AOandBOsandFans[i].GetName();
            }


         

            // Loops, alarms and schedules map one-to-one onto cls, als and ts by index.
            for (int i = 0; i < ControlLoops.Count; i++)
            {
                ControlLoops[i].SubName = hardware.clm.cls[i].GetName();
            }

            for (int i = 0; i < Alarms.Count; i++)
            {
                Alarms[i].SubName = hardware.alm.als[i].GetName();
            }

            for (int i = 0; i < Scheduling.Count; i++)
            {
                Scheduling[i].SubName = hardware.tsm.ts[i].GetName();
            }
        }

        /// <summary>
        /// Sends the HardwareModel property, which both create methods set to
        /// ContentController.Current, and returns the comms layer's result.
        /// </summary>
        internal static bool WriteToController()
        {
            return ContentController.VectorComms.WriteToController(HardwareModel);
        }

        /// <summary>
        /// Builds a new collection on each call, in a fixed category order.
        /// </summary>
        public static ObservableCollection<ProgramItem> GetAllItems()
        {
            ObservableCollection<ProgramItem> items = new ObservableCollection<ProgramItem>();
            items.AddRange(UserParameters);
            items.AddRange(Inputs);
            items.AddRange(Outputs);
            items.AddRange(ControlLoops);
            items.AddRange(Functions);
            items.AddRange(Alarms);
            items.AddRange(Scheduling);
            items.AddRange(Plugins);
            return items;
        }

        /// <summary>
        /// Takes an existing model instead of building one, and otherwise follows the same order as
        /// the builder overload: reset, fill, refresh the display, notify.
        /// </summary>
        public static void CreateCurrentController(HardwareModel hardwareModel)
        {
            UserParameters = new ObservableCollection<ProgramItem>();
            Inputs = new ObservableCollection<ProgramItem>();
            ControlLoops = new ObservableCollection<ProgramItem>();
            Outputs = new ObservableCollection<ProgramItem>();
            Functions = new ObservableCollection<ProgramItem>();
            Alarms = new ObservableCollection<ProgramItem>();
            Scheduling = new ObservableCollection<ProgramItem>();
            Plugins = new ObservableCollection<ProgramItem>();

            ContentController.Current = hardwareModel;
            // The timestamp is read from the incoming model and written back through Current after
            // the swap, so the model Current returns carries the incoming value.
            DateTime modified = hardwareModel.modified;

            ContentController.Current.modified = modified;
            HardwareModel = ContentController.Current;
            FillLists();
            MainViewModel.updateVersioningDisplay();

            //Copy dataContext to Main Window
            OnCreated?.Invoke(null, null);
        }

        /// <summary>
        /// Appends one ProgramItem per point of HardwareModel. Pass isUpdate as true to start from
        /// new lists; with false, items are added to whatever the lists already hold. Names are a
        /// resource prefix plus a 1-based position or index, and sub-names are the point's own name
        /// or, when it has none, a resource fallback.
        /// </summary>
        public static void FillLists(bool isUpdate = false)
        {
            if (isUpdate)
            {
                UserParameters = new ObservableCollection<ProgramItem>();
                Inputs = new ObservableCollection<ProgramItem>();
                ControlLoops = new ObservableCollection<ProgramItem>();
                Outputs = new ObservableCollection<ProgramItem>();
                Functions = new ObservableCollection<ProgramItem>();
                Alarms = new ObservableCollection<ProgramItem>();
                Scheduling = new ObservableCollection<ProgramItem>();
                Plugins = new ObservableCollection<ProgramItem>();
            }

            // A single fixed entry for the user-parameter block; UpdateNames relies on it being
            // the first item.
            UserParameters.Add(new ProgramItem("controller\\tcx2\\user-parameters.html")
            {
                Id = Guid.NewGuid(),
                Name = $"{Core.Properties.Resources._2150}",
                SubName = GetSubName(HardwareModel.upm, 2151),
                Point = HardwareModel.upm,
                LiveDataEnable = false,
            });

            foreach (var io in HardwareModel.uim.ui)
            {
                string name;
                string subname;

                // The flags are tested in the order Internal, BIOnly, Analog, so a point with
                // several of them set takes the first matching branch. Example: the third UI
                // (index 2) with none set gets resource _2000 followed by 3, with fallback
                // sub-name key _2072. If it is Internal instead, the fallback is key _2101, a
                // space and key _303.
                if (io.Internal)
                {
                    name = $"{Core.Properties.Resources._2100}{HardwareModel.uim.ui.ToList().IndexOf(io) + 1}";
                    subname = GetSubName(io, 2101, HardwareModel.uim.ui.ToList().IndexOf(io) + 1);
                }
                else if (io.BIOnly)
                {
                    name = $"{Core.Properties.Resources._2102}{HardwareModel.uim.ui.ToList().IndexOf(io) + 1}";
                    subname = GetSubName(io, 2103, HardwareModel.uim.ui.ToList().IndexOf(io) + 1);
                }
                else if (io.Analog)
                {
                    name = $"{Core.Properties.Resources._2104}{HardwareModel.uim.ui.ToList().IndexOf(io) + 1}";
                    subname = GetSubName(io, 2105, HardwareModel.uim.ui.ToList().IndexOf(io) + 1);
                }
                else
                {
                    name = $"{Core.Properties.Resources._2000}{HardwareModel.uim.ui.ToList().IndexOf(io) + 1}";
                    subname = GetSubName(io, 2070 + HardwareModel.uim.ui.ToList().IndexOf(io));
                }

                Inputs.Add(new ProgramItem("controller\\tcx2\\inputs.html")
                {
                    Id = Guid.NewGuid(),
                    Name = name,
                    SubName = subname,
                    Point = io,
                    LiveDataEnable = true,
                });
            }

            // Virtual inputs are numbered by their own Index rather than by list position; Index 1
            // gives fallback key _2085.
            foreach (VI vi in HardwareModel.uim.vi)
            {
                Inputs.Add(new ProgramItem("controller\\tcx2\\input-vi.html")
                {
                    Id = Guid.NewGuid(),
                    Name = $"{Core.Properties.Resources.ResourceManager.GetString("_2004")}{vi.Index}",
                    SubName = GetSubName(vi, 2085 + vi.Index - 1),
                    Point = vi,
                    LiveDataEnable = true,
                });
            }

            // A control loop with Index 1 falls back to key _2480.
            foreach (CL controlloop in HardwareModel.clm.cls)
            {
                ControlLoops.Add(new ProgramItem("controller\\tcx2\\control-loops.html")
                {
                    Id = Guid.NewGuid(),
                    Name = $"{Core.Properties.Resources.ResourceManager.GetString("_2300")}{controlloop.Index}",
                    SubName = GetSubName(controlloop, 2479 + controlloop.Index),
                    Point = controlloop,
                    LiveDataEnable = true,
                });
            }

            // The position comes from IndexOf on a fresh list copy for each item; the first AO
            // gets name suffix 1 and fallback key _3180.
            foreach (AO ao in HardwareModel.uom.aos)
            {
                Outputs.Add(new ProgramItem("controller\\tcx2\\output-ao.html")
                {
                    Id = Guid.NewGuid(),
                    Name = $"{Core.Properties.Resources.ResourceManager.GetString("_3000")}{(HardwareModel.uom.aos.ToList().IndexOf(ao) + 1)}",
                    SubName = GetSubName(ao, 3180 + HardwareModel.uom.aos.ToList().IndexOf(ao)),
                    Point = ao,
                    LiveDataEnable = true,
                });
            }

            // The second BO gets name suffix 2 and the fallback key _3201, a space and key _302.
            foreach (BO bo in HardwareModel.uom.bos)
            {
                Outputs.Add(new ProgramItem("controller\\tcx2\\output-bo.html")
                {
                    Id = Guid.NewGuid(),
                    Name = $"{Core.Properties.Resources.ResourceManager.GetString("_3200")}{(HardwareModel.uom.bos.ToList().IndexOf(bo) + 1)}",
                    SubName = GetSubName(bo, 3201, 1 + HardwareModel.uom.bos.ToList().IndexOf(bo)),
                    Point = bo,
                    LiveDataEnable = true,
                });
            }

            // Fans are numbered by a running counter starting at 1 instead of IndexOf; the first
            // fan falls back to key _3780.
            int i = 1;
            foreach (FAN fan in HardwareModel.uom.fans)
            {
                Outputs.Add(new ProgramItem("controller\\tcx2\\output-fan.html")
                {
                    Id = Guid.NewGuid(),
                    Name = $"{Core.Properties.Resources._3600}{i}",
                    SubName = GetSubName(fan, 3779 + i),
                    Point = fan,
                    LiveDataEnable = true,
                });
                i++;
            }

            // The first alarm gets suffix 1 and fallback key _4380. Live data is off here, as for
            // schedules, functions and the plugin, and on for inputs, loops and outputs.
            foreach (AL al in HardwareModel.alm.als)
            {
                Alarms.Add(new ProgramItem("controller\\tcx2\\alarms.html")
                {
                    Id = Guid.NewGuid(),
                    Name = $"{Core.Properties.Resources.ResourceManager.GetString("_4200")}{HardwareModel.alm.als.ToList().IndexOf(al) + 1}",
                    SubName = GetSubName(al, 4380 + HardwareModel.alm.als.ToList().IndexOf(al)),
                    Point = al,
                    LiveDataEnable = false,
                });
            }

            // The first schedule falls back to key _3880; every schedule opens the weekly page.
            foreach (TS tss in HardwareModel.tsm.ts)
            {
                Scheduling.Add(new ProgramItem("controller\\tcx2\\time-schedules-weekly.html")
                {
                    Id = Guid.NewGuid(),
                    Name = $"{Core.Properties.Resources.ResourceManager.GetString("_3800")}{HardwareModel.tsm.ts.ToList().IndexOf(tss) + 1}",
                    SubName = GetSubName(tss, 3880 + HardwareModel.tsm.ts.ToList().IndexOf(tss)),
                    Point = tss,
                    LiveDataEnable = false,
                });
            }

            foreach (SpecialFunction function in HardwareModel.clm.fu)
            {
                // Null slots in fu are skipped, so Functions can hold fewer items than fu.
                if (function != null)
                {
                    // Each function gets a block of 100 keys: Index 1 gives 2500 and Index 3 gives
                    // 2700. The name is that key, the fallback sub-name is the next key, and the
                    // page is auxiliary-function-3.html.
                    int resourcesIndex = 2500 + (100 * (function.Index - 1));
                    Functions.Add(new ProgramItem($"controller\\tcx2\\auxiliary-function-{function.Index}.html")
                    {
                        Id = Guid.NewGuid(),
                        Name = $"{Core.Properties.Resources.ResourceManager.GetString("_" + resourcesIndex)}",
                        SubName = GetSubName(function, resourcesIndex + 1),
                        Point = function,
                        LiveDataEnable = false,
                    });
                }
            }

            string htmlFile = "controller\\tcx2\\plugins.html";
            int pluginNameID = 0;
            // The plugin type selects the name key and the page; any other type uses key _217 and
            // the generic plugins page. The plugin entry gets no SubName.
            switch (HardwareModel.pm.plugin.type)
            {
                case Core.Hardware.Plugin.Plugins.BACnetMSTP:
                    pluginNameID = 4001;
                    htmlFile = "controller\\tcx2\\plugins-bacnet-ms-tp.html";
                    break;
                case Core.Hardware.Plugin.Plugins.BACnetIP:
                    pluginNameID = 4801;
                    htmlFile = "controller\\tcx2\\plugins-bacnet-ip.html";
                    break;
                case Core.Hardware.Plugin.Plugins.ModbusRTU:
                    pluginNameID = 4101;
                    htmlFile = "controller\\tcx2\\plugins-modbus-rtu.html";
                    break;
                case Core.Hardware.Plugin.Plugins.ModbusTCP:
                    pluginNameID = 4701;
                    htmlFile = "controller\\tcx2\\plugins-modbus-tcp.html";
                    break;
                default:
                    pluginNameID = 217;
                    htmlFile = "controller\\tcx2\\plugins.html";
                    break;
            }
            Plugins.Add(new ProgramItem(htmlFile)
            {
                Id = Guid.NewGuid(),
                Name = Core.Properties.Resources.ResourceManager.GetString($"_{pluginNameID}"),
                Point = HardwareModel.pm.plugin,
                LiveDataEnable = false,
            });
        }

        /// <summary>
        /// Prefers the point's own name; only a null name falls back to resource text, so an empty
        /// name is kept as it is. ResourceManager.GetString returns null for a key that does not
        /// exist.
        /// </summary>
        private static string GetSubName(PointCollection pointObject, int resourcesIndex)
        {
            if (pointObject.GetName() != null)
            {
                return pointObject.GetName();
            }
            else
            {
                return Core.Properties.Resources.ResourceManager.GetString($"_{resourcesIndex}");
            }
        }
        /// <summary>
        /// Same preference, but the fallback joins two resource strings with a space, the second
        /// chosen by 300 plus number; number 4 gives key _304.
        /// </summary>
        private static string GetSubName(PointCollection pointObject, int resourcesIndex, int number)
        {
            if (pointObject.GetName() != null)
            {
                return pointObject.GetName();
            }
            else
            {
                return Core.Properties.Resources.ResourceManager.GetString($"_{resourcesIndex}") + " " + Core.Properties.Resources.ResourceManager.GetString($"_{300 + number}");
            }
        }
    }
}
