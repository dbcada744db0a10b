/*
 * Builds Hardware profiles through chained calls. Each setter writes one inherited internal field
 * and returns the same instance, so calls can come in any order and a later call overwrites an
 * earlier one. HardwareDefaults holds preset profiles built with these chains when the type's
 * static fields are initialised. The clone constructor and fromHardware copy every field from an
 * existing profile into a separate instance that setters can then change. No setter validates its
 * value, and names and version text come from the inherited Hardware getters.
 */
using System;
using System.Resources;


namespace MileMex.EasySet.Core.Hardware
{
    public class HardwareBuilder : Hardware
    {
        /// <summary>
        /// Array position equals product type only for types 0 to 13. No entry has type 14, so type
        /// 15 sits at position 14 and type 20 at position 19. Position 20 repeats type 0 with
        /// Cls(0), which GetSimpleProductName names "TCX2 00863" instead of the first entry's "TCX2
        /// 40863". To find a preset, match on GetProductType rather than on the index. Every entry
        /// has firmware 1.7 with revision 0, so GetProductVersioning reads "1.7 R0". Counts missing
        /// from a chain, such as triacs on TCX2 entries, stay 0.
        /// </summary>
        public static HardwareBuilder[] HardwareDefaults = new HardwareBuilder[] {
                                                                             new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(0)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(3).Dos(6).Fans(2).Fos(3).Iis(0).Dis(0).Uis(8).Vis(4).Cls(4).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(1)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(0).Dos(6).Fans(2).Fos(2).Iis(0).Dis(8).Uis(0).Vis(4).Cls(2).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(2)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(3).Dos(4).Fans(2).Fos(2).Iis(0).Dis(3).Uis(3).Vis(4).Cls(2).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(3)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(0).Dos(6).Fans(1).Fos(2).Iis(0).Dis(3).Uis(0).Vis(4).Cls(1).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(4)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(3).Dos(7).Fans(1).Fos(2).Iis(0).Dis(4).Uis(2).Vis(4).Cls(2).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(5)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(1).Dos(6).Fans(1).Fos(2).Iis(0).Dis(4).Uis(2).Vis(4).Cls(2).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(6)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(0).Dos(4).Fans(1).Fos(2).Iis(0).Dis(3).Uis(0).Vis(4).Cls(1).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.SXC2)
                                                                                .ProductType(7)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(2).Triacs(2).Dos(0).Fans(1).Fos(2).Iis(5).Dis(0).Uis(1).Vis(4).Cls(2).Als(8).Tss(0)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.SXC2)
                                                                                .ProductType(8)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(2).Triacs(0).Dos(1).Fans(1).Fos(2).Iis(5).Dis(1).Uis(0).Vis(4).Cls(2).Als(8).Tss(0)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCI2)
                                                                                .ProductType(9)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(2).Triacs(0).Dos(2).Fans(1).Fos(2).Iis(0).Dis(0).Uis(4).Vis(4).Cls(2).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(10)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(0).Dos(5).Fans(1).Fos(2).Iis(0).Dis(4).Uis(0).Vis(4).Cls(1).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                             new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.SXC2)
                                                                                .ProductType(11)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(1).Triacs(0).Dos(1).Fans(1).Fos(2).Iis(5).Dis(0).Uis(0).Vis(4).Cls(2).Als(8).Tss(0)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                             new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TRI2)
                                                                                .ProductType(12)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(2).Triacs(0).Dos(2).Fans(2).Fos(1).Iis(3).Dis(2).Ais(1).Vis(4).Cls(2).Als(8).Tss(12)
                                                                                .FUs(new bool[] {true,true,true,true,true,true}),
                                                                             new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCI2)
                                                                                .ProductType(13)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(2).Triacs(2).Dos(0).Fans(1).Fos(2).Iis(0).Dis(0).Uis(4).Vis(4).Cls(2).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.SRD2)
                                                                                .ProductType(15)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(3).Triacs(0).Dos(1).Fans(2).Fos(0).Iis(6).Dis(2).Uis(0).Vis(4).Cls(2).Als(8).Tss(0)
                                                                                .FUs(new bool[] {true,true,true,true,true,true}),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.SRD2)
                                                                                .ProductType(16)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(3).Triacs(0).Dos(1).Fans(2).Fos(0).Iis(6).Dis(1).Ais(1).Vis(4).Cls(4).Als(8).Tss(0)
                                                                                .FUs(new bool[] {true,true,true,true,true,true}),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.SRD2)
                                                                                .ProductType(17)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(2).Triacs(0).Dos(0).Fans(1).Fos(0).Iis(5).Dis(1).Uis(2).Vis(4).Cls(2).Als(8).Tss(0)
                                                                                .FUs(new bool[] {true,true,true,true,true,true}),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCV2)
                                                                                .ProductType(18)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(3).Triacs(4).Dos(3).Fans(2).Fos(3).Iis(1).Dis(3).Ais(2).Uis(1).Vis(4).Cls(4).Als(8).Tss(8)
                                                                                .FUs(new bool[] {true,true,true,true,true,true}),
                                                                            new HardwareBuilder().ProductSeries(Hardware.ProductSeries.SXC2).ProductType(19).FirmwareMajor(1).FirmwareMinor(7)
                                                                                .Aos(1).Triacs(0).Dos(0).Fans(1).Fos(0).Iis(5).Dis(1).Ais(2).Uis(0).Vis(4).Cls(2).Als(8).Tss(8).Cls(2)
                                                                                .FUs(new bool[] {true,true,true,true,true,true}),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.SRD2)
                                                                                .ProductType(20)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(1).Triacs(0).Dos(1).Fans(1).Fos(0).Iis(4).Dis(2).Ais(2).Uis(0).Vis(4).Cls(4).Als(8).Tss(8)
                                                                                .FUs(new bool[] {true,true,true,true,true,true}),
                                                                            new HardwareBuilder()
                                                                                .ProductSeries(Hardware.ProductSeries.TCX2)
                                                                                .ProductType(0)
                                                                                .FirmwareMajor(1)
                                                                                .FirmwareMinor(7)
                                                                                .Aos(3).Dos(6).Fans(2).Fos(3).Iis(0).Dis(0).Uis(8).Vis(4).Cls(0).Als(8).Tss(12)
                                                                                .FU1(true).FU2(true).FU3(true).FU4(true).FU5(true).FU6(false)
                                                                           };

        // Standard constructor
        public HardwareBuilder() : base() { }
        // Clone constructor
        public HardwareBuilder(HardwareBuilder clone) : base()
        {
            // Entries of HardwareDefaults are shared static instances that setters would change in
            // place. Copying one through ExtractNumbers gives a profile that can be adjusted
            // without altering the preset. A null clone throws NullReferenceException.
            ExtractNumbers(clone);
        }

        /// <summary>
        /// Stores the series through SetProductSeries and returns this, so the chain can go on with
        /// the next setter.
        /// </summary>
        public HardwareBuilder ProductSeries(Hardware.ProductSeries p)
        {
            SetProductSeries(p);
            return this;
        }
        /// <summary>
        /// Accepts a raw series code: 63 gives TCX2 and 0 gives UNKNOWN. A code with no named
        /// member is stored unchanged, because the inherited cast does no range check.
        /// </summary>
        public HardwareBuilder ProductSeries(int i)
        {
            SetProductSeries(i);
            return this;
        }
        /// <summary>
        /// Sets the index that GetSimpleProductName switches on. Leaving it at the inherited -1
        /// makes GetProductName return " - ", and so does any index outside 0 to 20.
        /// </summary>
        public HardwareBuilder ProductType(int i)
        {
            Type = i;
            return this;
        }
        /// <summary>
        /// This and the count setters below store the value exactly as given, negatives included.
        /// Setting one count never adjusts another.
        /// </summary>
        public HardwareBuilder Aos(int i)
        {
            _AOCOUNT = i;
            return this;
        }
        public HardwareBuilder Dos(int i)
        {
            _DOCOUNT = i;
            return this;
        }
        /// <summary>
        /// Triacs are counted apart from digital outputs, so Dos(3).Triacs(4) reports 3 digital
        /// outputs and 4 triacs. GetTci2Numbering prints the two as separate figures.
        /// </summary>
        public HardwareBuilder Triacs(int i)
        {
            _TRIACCOUNT = i;
            return this;
        }
        public HardwareBuilder Fans(int i)
        {
            _FANCOUNT = i;
            return this;
        }
        public HardwareBuilder Fos(int i)
        {
            _FOCOUNT = i;
            return this;
        }
        public HardwareBuilder Iis(int i)
        {
            _IICOUNT = i;
            return this;
        }
        /// <summary>
        /// Digital, universal and analog inputs, together with isolated inputs from Iis, are what
        /// GetTotalPhysicalInputs adds up. The digital-input count also steers the type 1 model
        /// name on firmware 1.6 or older, where 8 selects "TCX2 14050".
        /// </summary>
        public HardwareBuilder Dis(int i)
        {
            _DICOUNT = i;
            return this;
        }
        public HardwareBuilder Uis(int i)
        {
            _UICOUNT = i;
            return this;
        }
        /// <summary>
        /// Only some presets call Ais, and the TCX2 ones leave it 0, so their physical input total
        /// comes from Dis and Uis alone. For example, type 2 with Dis(3).Uis(3) totals 6.
        /// </summary>
        public HardwareBuilder Ais(int i)
        {
            _AICOUNT = i;
            return this;
        }
        /// <summary>
        /// Every preset sets 4 virtual inputs, and GetTotalVirtualInputs returns this count
        /// unchanged.
        /// </summary>
        public HardwareBuilder Vis(int i)
        {
            _VICOUNT = i;
            return this;
        }
        /// <summary>
        /// Besides storing the loop count, this value picks the model name for product types 0, 2
        /// and 4, and for type 1 on firmware 1.6 or older. For type 2, Cls(1) gives "TCX2 13343"
        /// while Cls(2) gives "TCX2 23343".
        /// </summary>
        public HardwareBuilder Cls(int i)
        {
            _CLCOUNT = i;
            return this;
        }
        public HardwareBuilder Als(int i)
        {
            _ALCOUNT = i;
            return this;
        }
        public HardwareBuilder Tss(int i)
        {
            _TSCOUNT = i;
            return this;
        }
        /// <summary>
        /// Each FU setter overwrites a single flag, and all six start true in Hardware. A chain
        /// that calls only FU6(false), for example, still leaves FU1 to FU5 true.
        /// </summary>
        public HardwareBuilder FU1(bool b)
        {
            _FU1used = b;
            return this;
        }
        public HardwareBuilder FU2(bool b)
        {
            _FU2used = b;
            return this;
        }
        public HardwareBuilder FU3(bool b)
        {
            _FU3used = b;
            return this;
        }
        public HardwareBuilder FU4(bool b)
        {
            _FU4used = b;
            return this;
        }
        public HardwareBuilder FU5(bool b)
        {
            _FU5used = b;
            return this;
        }
        public HardwareBuilder FU6(bool b)
        {
            _FU6used = b;
            return this;
        }
        /// <summary>
        /// Copies the first six elements in order to FU1 through FU6 and ignores any extra
        /// elements. An array shorter than six throws IndexOutOfRangeException after the earlier
        /// flags have already been written. A null array throws NullReferenceException before any
        /// flag changes.
        /// </summary>
        public HardwareBuilder FUs(bool[] b)
        {
            _FU1used = b[0];
            _FU2used = b[1];
            _FU3used = b[2];
            _FU4used = b[3];
            _FU5used = b[4];
            _FU6used = b[5];
            return this;
        }
        /// <summary>
        /// Major and minor together decide the type 1 model. Anything above 1.6, such as
        /// FirmwareMajor(1).FirmwareMinor(7) or FirmwareMajor(2) with any minor, picks "TCX2
        /// 28060".
        /// </summary>
        public HardwareBuilder FirmwareMajor(int i)
        {
            _FIRMWAREMAJOR = i;
            return this;
        }
        public HardwareBuilder FirmwareMinor(int i)
        {
            _FIRMWAREMINOR = i;
            return this;
        }
        /// <summary>
        /// The revision never affects the model name, only the " R" part of GetProductVersioning.
        /// If major, minor and revision are all 0, that method returns an empty string.
        /// </summary>
        public HardwareBuilder FirmwareRevision(int i)
        {
            _FIRMWAREREV = i;
            return this;
        }

        /// <summary>
        /// Does the same field-by-field copy as ExtractNumbers, but accepts any Hardware and writes
        /// Series directly. It also returns this, so copying can start a chain, as in new
        /// HardwareBuilder().fromHardware(h).Cls(0). A null h throws NullReferenceException on the
        /// first read, before any field is written.
        /// </summary>
        public HardwareBuilder fromHardware(Hardware h)
        {
            this.Series = h.Series;
            this.Type = h.Type;

            // Firmware values are copied so that the type 1 name check and GetProductVersioning
            // give the same answers as on h.
            _FIRMWAREMAJOR = h._FIRMWAREMAJOR;
            _FIRMWAREMINOR = h._FIRMWAREMINOR;
            _FIRMWAREREV = h._FIRMWAREREV;

            // Every count is copied, including ones a preset never set, so zeros in h replace
            // whatever this instance held.
            _AOCOUNT = h._AOCOUNT;
            _DOCOUNT = h._DOCOUNT;
            _TRIACCOUNT = h._TRIACCOUNT;
            _FANCOUNT = h._FANCOUNT;
            _FOCOUNT = h._FOCOUNT;
            _IICOUNT = h._IICOUNT;
            _DICOUNT = h._DICOUNT;
            _AICOUNT = h._AICOUNT;
            _UICOUNT = h._UICOUNT;
            _VICOUNT = h._VICOUNT;
            _CLCOUNT = h._CLCOUNT;
            _ALCOUNT = h._ALCOUNT;
            _TSCOUNT = h._TSCOUNT;

            // The flags are copied as well, so a source with FU6 false keeps that value rather
            // than the inherited true default.
            _FU1used = h._FU1used;
            _FU2used = h._FU2used;
            _FU3used = h._FU3used;
            _FU4used = h._FU4used;
            _FU5used = h._FU5used;
            _FU6used = h._FU6used;

            // Returning this lets further setters follow the copy in the same chain.
            return this;
        }
    }
}
