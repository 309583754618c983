/*
 * Extends the 3D creation info with a gravity vector, one component per axis, and a time increment
 * with a flag to use it, all written as XML attributes.
 */
using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    public class DocCreateAnalysisInfo : DocCreate3DInfo
    {
        [XmlAttribute("gravity_x")]
        public Double GravityX { get; set; }

        [XmlAttribute("gravity_y")]
        public Double GravityY { get; set; }

        [XmlAttribute("gravity_z")]
        public Double GravityZ { get; set; }

        [XmlAttribute("increment_time")]
        public Double IncrementTime { get; set; }

        [XmlAttribute("use_increment_time")]
        public Boolean UseIncrementTime { get; set;}
    }
}
