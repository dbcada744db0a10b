using System;
using System.Linq;
using System.Xml.Linq;

namespace MileMex.EasySet.Core.Data
{
	/// <summary>
	/// Contains the read and write addresses, and the Point object that a device will get.
	/// </summary>
	public class SetPoint : Point
	{
		/// <summary>
		/// The FloatPoint that may be contained in this SetPoint
		/// </summary>
		public FloatPoint floatinternal;
		/// <summary>
		/// The BoolPoint that may be contained in this SetPoint
		/// </summary>
		public BoolPoint boolinternal;

		/// <summary>
		/// These prefixes are combined with the address argument in the constructors. An address of
		/// "01" gives "9C01" and "AC01".
		/// </summary>
		public string readAddress = "9C";
		public string writeAddress = "AC";

		/// <summary>
		/// addressStub keeps the unprefixed address, so Clone can rebuild the addresses without
		/// doubling the prefix.
		/// </summary>
		private string addressStub;

		/// <summary>
		/// Determines the type of Point contained in this SetPoint.
		/// 0 = FloatPoint
		/// 1 = BoolPoint
		/// </summary>
		public int type;

		/// <summary>
		/// Values of type.
		/// </summary>
		public static class Types
		{
			public const int ADC10 = 0;
		}

		/// <summary>
		/// Constructor if containing a FloatPoint
		/// </summary>
		/// <param name="setpoint"></param>
		/// <param name="address"></param>
		public SetPoint(FloatPoint setpoint, String address)
		{
			// type stays at its default of 0 here, which marks a FloatPoint.
			floatinternal = setpoint;
			addressStub = address;
			readAddress = readAddress + address;
			writeAddress = writeAddress + address;
		}

		/// <summary>
		/// Constructor if containing a BoolPoint
		/// </summary>
		/// <param name="setpoint"></param>
		/// <param name="address"></param>
		public SetPoint(BoolPoint setpoint, String address)
		{
			boolinternal = setpoint;
			addressStub = address;
			readAddress = readAddress + address;
			writeAddress = writeAddress + address;
			type = 1;
		}

		/// <summary>
		/// Clone method for SetPoint
		/// </summary>
		/// <returns></returns>
		public override Point Clone()
		{
			SetPoint copy;
			// Any type other than 1 is treated as a FloatPoint.
			if (type == Types.ADC10)
			{
				// Clone builds a new SetPoint from addressStub, so the copy's addresses are always
				// the default prefixes plus the stub, whatever readAddress and writeAddress held.
				copy = new SetPoint((FloatPoint)floatinternal.Clone(), addressStub);
			}
			else if (type == 1)
			{
				copy = new SetPoint((BoolPoint)boolinternal.Clone(), addressStub);
			}
			else
			{
				copy = new SetPoint((FloatPoint)floatinternal.Clone(), addressStub);
			}
			copy.Parameter = Parameter;
			copy.LangIndex = LangIndex;
			copy.HelpIndex = HelpIndex;
			return copy;
		}

		/// <summary>
		/// Gets an XDocument from this object.
		/// </summary>
		/// <returns></returns>
		public XDocument GetXDocument()
		{
			XDocument xd = new XDocument();
			// The root is named "SetPoint", and the XDocument constructor checks for this name
			// when reading.
			XElement root = new XElement(typeof(SetPoint).Name,
				new XElement("readAddress", readAddress),
				new XElement("writeAddress", writeAddress),
				new XElement("addressStub", addressStub),
				new XElement("type", type)
			);

			if (type == Types.ADC10)
			{
				Util.WriteObjectSingleOrArray(root, floatinternal, "floatinternal");
			}
			else if (type == 1)
			{
				Util.WriteObjectSingleOrArray(root, boolinternal, "boolinternal");
			}
			else
			{
				Util.WriteObjectSingleOrArray(root, floatinternal, "floatinternal");
			}

			xd.Add(root);

			return xd;
		}

		/// <summary>
		/// Constructs an object out of an XDocument that has been put into a valid format
		/// </summary>
		/// <param name="xd"></param>
		public SetPoint(XDocument xd)
		{
			if (xd == null)
			{
				throw new NullReferenceException("XDocument cannot be null.");
			}

			XElement root = xd.Root;
			if (root.Name.ToString() != typeof(SetPoint).Name)
			{
				throw new Exception("Element type must be 'SetPoint'");
			}

			// A missing element makes Element return null, and reading .Value then throws
			// NullReferenceException.
			type = Convert.ToInt16(root.Element("type").Value);
			addressStub = root.Element("addressStub").Value;

			// readAddress and writeAddress are restored as saved, with the prefix already
			// included, so they are not rebuilt from addressStub.
			readAddress = root.Element("readAddress").Value;
			writeAddress = root.Element("writeAddress").Value;

			object temp;

			// Any type other than 0 is read back from "boolinternal". GetXDocument instead writes
			// any type other than 1 as "floatinternal".
			if (type == Types.ADC10)
			{
				Util.ReadObjectSingleOrArray(root, "floatinternal", typeof(FloatPoint), out temp);
				floatinternal = (FloatPoint)temp;
			}
			else
			{
				Util.ReadObjectSingleOrArray(root, "boolinternal", typeof(BoolPoint), out temp);
				boolinternal = (BoolPoint)temp;
			}
		}

	}
}
