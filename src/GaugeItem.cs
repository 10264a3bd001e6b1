/*
 * Holds one gauge's name, address, PIN code and type, and moves them to and from the attributes of
 * a single XML element. The gauge type fixes the batch type through a switch that BatchType runs
 * on each read. LoadFromNodeList and SaveToNodeList use the same four attribute names, so a saved
 * element loads back to the same values.
 */
using System;
using System.Xml;

namespace JalveNix
{
    public class GaugeItem
    {
        /// <summary>
        /// The numeric values are what SaveToNodeList writes and LoadFromNodeList casts back, so
        /// renumbering a member changes how existing saved files load.
        /// </summary>
        public enum GaugeTypes
        {
            gt456 = 0,
            gt224 = 1,
            gt319 = 2
        }

        /// <summary>
        /// Any value outside the three named members, such as a 3 cast from a file, throws;
        /// BatchType calls this on each get, so such a gauge throws there rather than at load.
        /// </summary>
        public static ClassBatch.BatchTypes GetBatchTypeForGaugeType(GaugeTypes gaugeType)
        {
            switch (gaugeType)
            {
                case GaugeTypes.gt224:
                    return ClassBatch.BatchTypes.Profile;
                case GaugeTypes.gt456:
                    return ClassBatch.BatchTypes.Thickness;
                case GaugeTypes.gt319:
                    return ClassBatch.BatchTypes.Climate;
                default:
                    throw new Exception("Invalid Gauge Type");
            }
        }

        private string name;
        private string address;
        private string pinCode;
        private GaugeTypes type;

        #region Public Properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string PinCode
        {
            get { return pinCode; }
            set { pinCode = value; }
        }

        public GaugeTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        public ClassBatch.BatchTypes BatchType
        {
            get { return GetBatchTypeForGaugeType(type); }
        }
        
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Expects GaugeName, GaugeAddress and GaugePinCode attributes on the node; if one is
        /// absent the lookup yields null and reading Value throws, which Gauges.LoadGauges catches
        /// and which ends its load.
        /// </summary>
        public void LoadFromNodeList(XmlNode node)
        {
            name = node.Attributes["GaugeName"].Value;
            address = node.Attributes["GaugeAddress"].Value;
            pinCode = node.Attributes["GaugePinCode"].Value;

            //  Added in version 1.3 of software.  If no type, default
            //  to 456.
            if (node.Attributes["GaugeType"] == null || node.Attributes["GaugeType"].Value == null)
            {
                type = GaugeTypes.gt456;
            }
            else
            {
                // Convert.ToInt32 throws on non-numeric text; a number outside 0 to 2 is still
                // stored and only throws later, in GetBatchTypeForGaugeType.
                type = (GaugeTypes)Convert.ToInt32(node.Attributes["GaugeType"].Value);
            }
        }

        /// <summary>
        /// Writes only attributes, so the caller must already have opened their element, as
        /// Gauges.SaveGauges does with each add element.
        /// </summary>
        public void SaveToNodeList(XmlTextWriter tw)
        {
            tw.WriteStartAttribute("GaugeName", string.Empty);
            tw.WriteString(name);
            tw.WriteEndAttribute();

            tw.WriteStartAttribute("GaugeAddress", string.Empty);
            tw.WriteString(address);
            tw.WriteEndAttribute();

            tw.WriteStartAttribute("GaugePinCode", string.Empty);
            tw.WriteString(pinCode);
            tw.WriteEndAttribute();

            tw.WriteStartAttribute("GaugeType", string.Empty);
            tw.WriteRaw(((int)type).ToString());
            tw.WriteEndAttribute();
        }
        #endregion Public Methods
    }
}
