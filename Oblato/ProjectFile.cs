/*
 * Writes the whole model, its report and its images to one XML file and reads them back. ToXML
 * wraps each collection in a named element, and each item writes itself through SerializeToXML.
 * FromXML finds the same names, builds a fresh item for every child and adds it to the shared
 * collections in DataManager.Instance.Input, OblatoDocument.Current and ImageHandler. Reset must
 * run before any filling, because loading only appends and the ID registries must restart.
 */
using CentralDataManager;
using DataModel;
using DocWriter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Util;
using System.Globalization;

namespace Oblato
{
    /// <summary>
    /// The project file: one XML document holding the project values and every IOblatoSaveElement
    /// in load order (springs and beams, nodes, edges, surfaces, holes, load cases, combinations,
    /// report settings, report images).
    /// </summary>
    public static class ProjectFile
    {
        /// <summary>
        /// Read on every use rather than cached, so each call works on whatever Input the
        /// DataManager holds at that moment.
        /// </summary>
        private static DataInput Input => DataManager.Instance.Input;

        /// <summary>
        /// Empties the model and creates the master load case and the master surface.
        /// </summary>
        public static void New()
        {
            // Runs first so the master load case and master surface go into empty collections
            // rather than being appended to the previous model.
            Reset();
            Input.Lastfälle.Add(new Lastfall() { Name = "Eigengewicht", LastfallArt = LastfallArten.Eigengewicht, IstMasterlastfall = true, HatEigenlast = true });
            SurfaceModel.MasterBetonDaten = new BetonDaten();
            Input.UserSurfaces.Add(new SurfaceModel() { IsMasterSurface = true });
        }

        public static void Save(string path)
        {
            // CurrentFileName changes only after writing succeeds; if Save throws, the old name
            // stays.
            ToXML().Save(path);
            Input.CurrentFileName = path;
        }

        public static void Open(string path)
        {
            // If reading throws partway, the model stays reset and partly filled, and
            // CurrentFileName is not changed.
            FromXML(XElement.Load(path));
            Input.CurrentFileName = path;
        }

        internal static XElement ToXML()
        {
            // The wrapper names here must match those that FromXML looks up. Lookup goes by name,
            // so only the read order in FromXML matters, not the order written here.
            return new XElement("Oblato",
                SaveProjectValues(),
                Save("NodeSprings", Input.NodeSprings),
                Save("EdgeSprings", Input.EdgeSprings),
                Save("Beams", Input.Beams),
                Save("Nodes", Input.UserNodes),
                Save("Edges", Input.UserEdges),
                Save("Surfaces", Input.UserSurfaces),
                Save("Holes", Input.Holes),
                Save("Lastfaelle", Input.Lastfälle),
                Save("Lastfallkombinationen", Input.LastfallKombinationen),
                OblatoDocument.Current.SerializeToXML(),
                Save("Images", ImageHandler.DocumentImages));
        }

        /// <summary>
        /// Resets everything, then reads the elements in the order their references need:
        /// springs and beams before nodes and edges, nodes before edges, edges before surfaces,
        /// the model before the loads, load cases before combinations and images.
        /// </summary>
        internal static void FromXML(XElement root)
        {
            // Clears the collections and restarts the ID registries before any element is read.
            Reset();
            // A file without a Projekt element makes LoadProjectValues throw a
            // NullReferenceException.
            LoadProjectValues(root.Element("Projekt"));
            Load(root, "NodeSprings", Input.NodeSprings);
            Load(root, "EdgeSprings", Input.EdgeSprings);
            Load(root, "Beams", Input.Beams);
            Load(root, "Nodes", Input.UserNodes);
            Load(root, "Edges", Input.UserEdges);
            Load(root, "Surfaces", Input.UserSurfaces);
            Load(root, "Holes", Input.Holes);
            Load(root, "Lastfaelle", Input.Lastfälle);
            Load(root, "Lastfallkombinationen", Input.LastfallKombinationen);
            OblatoDocument.Current.DeserializeFromXML(root.Element("PrintDocument"));
            Load(root, "Images", ImageHandler.DocumentImages);
        }

        /// <summary>
        /// Clears input, output and report, and restarts every ID registry.
        /// </summary>
        internal static void Reset()
        {
            // Clears the data first, then the report and images, then restarts each ID counter.
            DataManager.Instance.ResetAll();
            OblatoDocument.Current.Reset();
            ImageHandler.Reset();
            SpringModel.ResetID();
            BeamModel.ResetID();
            NodeModel.ResetID();
            EdgeModel.ResetID();
            SurfaceModel.ResetID();
            HoleModel.ResetID();
            Lastfall.ResetID();
            LastfallKombination.ResetID();
        }

        internal static XElement SaveProjectValues()
        {
            // Doubles use the invariant culture, so 0.5 is written as "0.5" on any machine and
            // matches the invariant parse in LoadProjectValues. Bools become "True" or "False",
            // which bool.Parse accepts.
            return new XElement("Projekt",
                new XElement("ProjectName", Input.ProjectName),
                new XElement("Positionsbezeichnung", Input.Positionsbezeichnung),
                new XElement("Norm", Input.CurrentNorm.Type.ToString()),
                new XElement("IsAussergewoehnlicheBelastung", Input.IsAussergewoehnlicheBelastung.ToString()),
                new XElement("VerwendeMindestbewehrung", Input.VerwendeMindestbewehrung.ToString()),
                new XElement("SigmaRdMaxFaktor", Input.SigmaRdMaxFaktor.ToString(CultureInfo.InvariantCulture)),
                new XElement("AsMinXFaktor", Input.AsMinXFaktor.ToString(CultureInfo.InvariantCulture)),
                new XElement("TriangleMaxEdgeLength", Input.TriangleMaxEdgeLength.ToString(CultureInfo.InvariantCulture)));
        }

        internal static void LoadProjectValues(XElement project)
        {
            Input.ProjectName = project.Element("ProjectName").Value;
            Input.Positionsbezeichnung = project.Element("Positionsbezeichnung").Value;
            // Parsed before the norm, because GetNorm needs this flag.
            bool aussergewoehnlich = bool.Parse(project.Element("IsAussergewoehnlicheBelastung").Value);
            // Enum.Parse throws if the stored norm name is not a member of NormType.
            Input.CurrentNorm = NormHandler.Instance.GetNorm((NormType)Enum.Parse(typeof(NormType), project.Element("Norm").Value), aussergewoehnlich);
            Input.IsAussergewoehnlicheBelastung = aussergewoehnlich;
            Input.VerwendeMindestbewehrung = bool.Parse(project.Element("VerwendeMindestbewehrung").Value);
            Input.SigmaRdMaxFaktor = double.Parse(project.Element("SigmaRdMaxFaktor").Value, CultureInfo.InvariantCulture);
            Input.AsMinXFaktor = double.Parse(project.Element("AsMinXFaktor").Value, CultureInfo.InvariantCulture);
            Input.TriangleMaxEdgeLength = double.Parse(project.Element("TriangleMaxEdgeLength").Value, CultureInfo.InvariantCulture);
        }

        private static XElement Save(string name, IEnumerable<IOblatoSaveElement> elements)
        {
            // The XElement constructor enumerates the lazy Select, so every item is serialized at
            // this point.
            return new XElement(name, elements.Select(e => e.SerializeToXML()));
        }

        private static void Load<T>(XElement parent, string name, ICollection<T> target) where T : IOblatoSaveElement, new()
        {
            // A missing wrapper element makes Element return null and this loop throw. An empty
            // wrapper adds nothing.
            foreach (XElement element in parent.Element(name).Elements())
            {
                // Each child gets a new item, and the item is filled before it is added, so code
                // watching the collection never receives an empty item.
                T item = new T();
                item.DeserializeFromXML(element);
                target.Add(item);
            }
        }
    }
}
