/*
 * Holds the one protocol plugin on the controller's port and moves it to and from XML. One
 * constructor builds a fresh plugin of the requested kind, and the other reads it from a
 * "PluginManager" document through loadXML. When either succeeds, the plugin is handed this
 * manager through setManager. GetXDocument writes the plugin under a "PluginManager" root, and the
 * remaining members pass their work on to the held plugin.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using MileMex.EasySet.Core.Properties;

namespace MileMex.EasySet.Core.Hardware.Plugin
{
    /// <summary>
    /// Manager for the one plugin attached to the controller's port.
    /// </summary>
    public class PluginManager : Manager
    {
        /// <summary>
        /// After a constructor returns this is never null, because unknown kinds and failed loads
        /// fall back to NoPlugin.
        /// </summary>
        public Plugin plugin;

        public PluginManager(Plugins type)
        {
            // Any value other than the four protocol kinds gives a NoPlugin.
            switch (type)
            {
                case Plugins.ModbusRTU:
                    plugin = new ModbusRTU();
                    break;
                case Plugins.BACnetMSTP:
                    plugin = new BACnetMSTP();
                    break;
                case Plugins.ModbusTCP:
                    plugin = new ModbusTCP();
                    break;
                case Plugins.BACnetIP:
                    plugin = new BACnetIP();
                    break;
                default:
                    plugin = new NoPlugin();
                    break;
            }
            plugin.setManager(this);
        }

        /// <summary>
        /// pluginfails comes back as 0 or 1, since at most one plugin element is read.
        /// </summary>
        public PluginManager(XDocument doc, bool includeMeta, out int pluginfails)
        {
            loadXML(doc, includeMeta, out pluginfails);
        }

        /// <summary>
        /// The plugin class is chosen from the saved element; older files name BACnetMSTP
        /// "BACnet" and ModbusRTU "Modbus". A plugin that fails to load is counted in pluginfails
        /// and the current plugin stays (NoPlugin when there is none).
        /// </summary>
        public void loadXML(XDocument doc, bool includeMeta, out int pluginfails)
        {
            if (doc == null)
            {
                throw new NullReferenceException("XDocument cannot be null.");
            }
            XElement root = doc.Root;
            if (!root.Name.ToString().Equals("PluginManager"))
            {
                throw new Exception("Element type must be 'PluginManager'");
            }

            pluginfails = 0;
            // Only the first child element is read; any further children are ignored.
            XElement element = root.Elements().FirstOrDefault();
            if (element == null)
            {
                plugin = new NoPlugin();
            }
            else
            {
                try
                {
                    // The child is made the root of its own document, so each plugin's loader
                    // finds its own element at the root.
                    XDocument pluginDoc = new XDocument(element);
                    switch (element.Name.ToString())
                    {
                        case "BACnetIP":
                            plugin = new BACnetIP(pluginDoc);
                            break;
                        case "BACnetMSTP":
                        case "BACnet":
                            plugin = new BACnetMSTP(pluginDoc);
                            break;
                        case "ModbusRTU":
                        case "Modbus":
                            plugin = new ModbusRTU(pluginDoc);
                            break;
                        case "ModbusTCP":
                            plugin = new ModbusTCP(pluginDoc);
                            break;
                        default:
                            throw new Exception("Unknown plugin: " + element.Name);
                    }
                }
                catch (Exception e)
                {
                    // A constructor that throws leaves the assignment undone, so the field still
                    // holds the previous plugin. It is null only on the first load from the
                    // constructor.
                    pluginfails = 1;
                    if (plugin == null)
                    {
                        plugin = new NoPlugin();
                    }
                }
            }
            // Runs after both the success and the failure paths, so even a fallback plugin is
            // attached to this manager.
            plugin.setManager(this);
        }

        public XDocument GetXDocument(out int savefail)
        {
            savefail = 0;
            XDocument doc = new XDocument();
            XElement root = new XElement(typeof(PluginManager).Name);
            try
            {
                XDocument pluginDoc = null;
                // NoPlugin matches no case, so pluginDoc stays null and an empty root is saved;
                // loadXML reads that empty root back as NoPlugin.
                switch (plugin)
                {
                    case BACnetIP p:
                        pluginDoc = p.GetXDocument();
                        break;
                    case BACnetMSTP p:
                        pluginDoc = p.GetXDocument();
                        break;
                    case ModbusRTU p:
                        pluginDoc = p.GetXDocument();
                        break;
                    case ModbusTCP p:
                        pluginDoc = p.GetXDocument();
                        break;
                }
                if (pluginDoc != null)
                {
                    root.Add(pluginDoc.Root);
                }
            }
            catch (Exception e)
            {
                // The root is still returned without the plugin element, so the caller must check
                // savefail to notice the loss.
                savefail = 1;
            }

            doc.Add(root);
            return doc;
        }

        public bool Equals(PluginManager other)
        {
            // The cast reaches each plugin's own Equals(object) rather than the base comparison.
            return other != null && plugin.type == other.plugin.type && plugin.Equals((object)other.plugin);
        }

        public override void defaultAll()
        {
            plugin.DefaultAllPoints();
        }

        public override int getCount()
        {
            // Example: a ModbusTCP plugin counts 1 and a NoPlugin counts 0.
            return plugin is NoPlugin ? 0 : 1;
        }

        public void UpdateVersioning()
        {
            // NoPlugin has no wizard and so no steps to rebuild.
            if (plugin.Wizard != null)
            {
                plugin.UpdateFirmwareVersioning();
            }
        }

        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine(Resources._214);
            // A plugin without a wizard adds only the heading line, so the type name and details
            // appear only for a plugin that has one.
            if (plugin.Wizard != null)
            {
                b.AppendLine(plugin.type.ToString());
                b.AppendLine(plugin.ToString());
            }
            return b.ToString();
        }
    }
}
