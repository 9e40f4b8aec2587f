using CentralDataManager;
using DataModel;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace Oblato.ViewModel
{
    /// <summary>
    /// View model of the main window. The collections are those of DataManager.Instance.Input, so
    /// every change there shows at once.
    /// </summary>
    public class MainViewModel
    {
        /// <summary>
        /// The empty entry ("- Keine -") first, then the node springs.
        /// </summary>
        public CompositeCollection NodeSpringCollection { get; }

        /// <summary>
        /// The empty entry first, then the edge springs, then the beams.
        /// </summary>
        public CompositeCollection EdgeSpringCollection { get; }

        public ObservableCollection<Lastfall> Lastfälle
        {
            get { return DataManager.Instance.Input.Lastfälle; }
        }

        public ObservableCollection<LastfallKombination> LastfallKombinationen
        {
            get { return DataManager.Instance.Input.LastfallKombinationen; }
        }

        public MainViewModel()
        {
            DataInput input = DataManager.Instance.Input;

            NodeSpringCollection = new CompositeCollection();
            NodeSpringCollection.Add(SpringModel.EmptySpring);
            NodeSpringCollection.Add(new CollectionContainer() { Collection = input.NodeSprings });

            EdgeSpringCollection = new CompositeCollection();
            EdgeSpringCollection.Add(BeamOrSpring.EmptyModel);
            EdgeSpringCollection.Add(new CollectionContainer() { Collection = input.EdgeSprings });
            EdgeSpringCollection.Add(new CollectionContainer() { Collection = input.Beams });
        }
    }
}
