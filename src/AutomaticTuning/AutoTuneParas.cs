using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ServoGainAdjustment.AutomaticTuning
{
    /// <summary>
    /// The status register types that auto tuning shows, and the parameters that tuning changes,
    /// read from StatusRegisterType.xml beside the program.
    /// </summary>
    public class AutoTuneParas
    {
        public List<StatusRegisterType> AllRegisterTypes = new List<StatusRegisterType>();

        [XmlArrayItem("Para")]
        public List<string> RelatedParas = new List<string>();

        public void ReadStatusRegisterTypeXml()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "StatusRegisterType.xml");
            using (var stream = File.OpenRead(file))
            {
                // The lists are replaced, not added to, so loading again does not double them.
                var read = (AutoTuneParas) new XmlSerializer(typeof(AutoTuneParas)).Deserialize(stream);
                AllRegisterTypes = read.AllRegisterTypes;
                RelatedParas = read.RelatedParas;
            }
        }
    }

    public class StatusRegisterType
    {
        [XmlAttribute] public string SerialNumber;
        [XmlAttribute] public string NumberInfo;
        [XmlAttribute] public string NumberInfo_En;
        [XmlElement("Status")] public List<StatusValueItem> StatusValue = new List<StatusValueItem>();
    }

    public class StatusValueItem
    {
        [XmlAttribute] public int Value;
        [XmlAttribute] public string Classified;
        [XmlAttribute] public string Classified_En;
    }
}
