/*
 * Graded levels from None (0) to Level4 (4), serialized in the web service's XML namespace.
 */
using System.Data.SQLite;
using System.Xml.Serialization;

namespace GPSTracer.WebService {
    [XmlType(Namespace = "http://tempuri.org/")]
    public enum EvaluationLevel {
        None,
        Level1,
        Level2,
        Level3,
        Level4
    }
}
