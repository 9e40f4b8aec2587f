using System.Xml.Linq;

namespace DataModel
{
    /// <summary>
    /// Interface for one Oblato element that can be saved via a SAVE process
    /// </summary>
    public interface IOblatoSaveElement
    {
        /// <summary>
        /// Serialize the element and return the serialized XElement
        /// </summary>
        /// <returns></returns>
        XElement SerializeToXML();
        /// <summary>
        /// Deserialize the element with the information stored in an XElement.
        /// </summary>
        /// <param name="root">the XElement to deserialize from</param>
        void DeserializeFromXML(XElement root);
    }

    /// <summary>
    /// Marker for the elements of the plate model (nodes, edges, surfaces, holes, springs, beams).
    /// </summary>
    public interface IPBElement
    {
    }

    /// <summary>
    /// interface for an element that is possible to export for OOFEM.
    /// </summary>
    public interface IOOFEMElement
    {
        /// <summary>
        /// OOFEM code of the element
        /// </summary>
        string OOFEMCode { get; }
    }
}
