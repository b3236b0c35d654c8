using System;
using System.Xml;
using System.Xml.Serialization;

namespace Chopin
{
    /// <summary>
    /// A TimeSpan that XmlSerializer can write and read, as an XML duration such as PT1M5S.
    /// </summary>
    public struct XmlSerializableTimeSpan
    {
        TimeSpan timeSpan;

        [XmlText]
        public string Value
        {
            get { return XmlConvert.ToString(timeSpan); }
            set { timeSpan = XmlConvert.ToTimeSpan(value); }
        }

        public static implicit operator TimeSpan(XmlSerializableTimeSpan value)
        {
            return value.timeSpan;
        }

        public static implicit operator XmlSerializableTimeSpan(TimeSpan value)
        {
            return new XmlSerializableTimeSpan { timeSpan = value };
        }
    }
}
