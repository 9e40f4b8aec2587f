using CentralDataManager;
using DataModel;
using System.Collections.ObjectModel;

namespace Oblato.SelectionHandler
{
    /// <summary>
    /// The selection of the system editor. It holds NodeModel and EdgeModel objects only. Every
    /// change goes through SelectedObjects, so its CollectionChanged reaches all views.
    /// </summary>
    public static class SelectionHandler
    {
        public static ObservableCollection<object> SelectedObjects { get; } = new ObservableCollection<object>();

        static SelectionHandler()
        {
            // NodeVM paints its fill from NodeModel.IsSelected, so the flag follows the collection,
            // also when it is cleared or changed from outside.
            SelectedObjects.CollectionChanged += (sender, e) =>
            {
                foreach (NodeModel node in DataManager.Instance.Input.UserNodes)
                {
                    node.IsSelected = SelectedObjects.Contains(node);
                }
            };
        }

        /// <summary>
        /// A plain click selects the node alone. With Ctrl it is added or removed.
        /// </summary>
        public static void NodeClicked(NodeModel node, bool ctrl)
        {
            Clicked(node, ctrl);
        }

        /// <summary>
        /// A plain click selects the edge alone. With Ctrl it is added or removed.
        /// </summary>
        public static void EdgeClicked(EdgeModel edge, bool ctrl)
        {
            Clicked(edge, ctrl);
        }

        private static void Clicked(object item, bool ctrl)
        {
            if (ctrl)
            {
                if (!SelectedObjects.Remove(item))
                {
                    SelectedObjects.Add(item);
                }
                return;
            }

            SelectedObjects.Clear();
            SelectedObjects.Add(item);
        }
    }
}
