// Stands in, for the test runs under Mono only (Mono has no WPF), for four types of WPF's PresentationFramework:
// CollectionViewSource, the view over a DataTable that gsAbstractBinding keeps its current row in, with WPF's
// currency rules; Window and ScrollViewer, only so that classes holding a window or page field (gsAbstractMessage,
// cCore) can be loaded by methods that name them (gsConfigData.SetConfig, gsGenericDataSource, the licence tests);
// and Application, whose current instance has no main window, for the data sources that name it as their owner
// (cTicket, zTicket, cCore.InitializeRegion): no window or page is made or shown.
// Copied beside the tests; on Windows the real PresentationFramework is used.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public class Window
    {
    }

    public class Application
    {
        public static Application Current { get; } = new Application();

        public Window MainWindow { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class ScrollViewer
    {
    }
}

namespace System.Windows.Data
{
    public class CollectionViewSource
    {
        object source;
        BindingListView view;

        // As WPF, the view made for a source is kept and given again when that source comes back.
        public object Source
        {
            get { return source; }
            set
            {
                source = value;
                if (value != null && (view == null || view.Source != value))
                    view = new BindingListView(value, (IBindingList)((IListSource)value).GetList());
            }
        }

        public ICollectionView View { get { return source == null ? null : view; } }
    }

    class BindingListView : ICollectionView
    {
        IBindingList list;
        int position;
        object current;
        public object Source;

        public BindingListView(object source, IBindingList list)
        {
            Source = source;
            this.list = list;
            position = list.Count > 0 ? 0 : -1;
            current = CurrentItem;
            list.ListChanged += OnListChanged;
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemChanged:
                    return;
                case ListChangedType.ItemAdded:
                    // The first item added leaves the view before it; an insert before the current one moves it on.
                    if (list.Count == 1) SetPosition(-1);
                    else if (e.NewIndex <= position) SetPosition(position + 1);
                    return;
                case ListChangedType.ItemDeleted:
                    if (e.NewIndex < position) SetPosition(position - 1);
                    else if (e.NewIndex == position) SetPosition(Math.Min(position, list.Count - 1));
                    return;
                default:
                    Refresh();
                    return;
            }
        }

        void SetPosition(int value)
        {
            position = value;
            current = CurrentItem;
            if (CurrentChanged != null) CurrentChanged(this, EventArgs.Empty);
        }

        public void Refresh()
        {
            // Keeps the current row when it is still there, else goes to the first.
            if (position < 0 || list.Count == 0) SetPosition(-1);
            else if (current == null) SetPosition(list.Count);
            else SetPosition(Math.Max(list.IndexOf(current), 0));
        }

        public int CurrentPosition { get { return position; } }
        public object CurrentItem { get { return position >= 0 && position < list.Count ? list[position] : null; } }
        public bool IsCurrentAfterLast { get { return position >= list.Count; } }
        public bool IsCurrentBeforeFirst { get { return position < 0; } }
        public bool IsEmpty { get { return list.Count == 0; } }

        public bool MoveCurrentToPosition(int value)
        {
            if (value < -1 || value > list.Count) throw new ArgumentOutOfRangeException("position");
            SetPosition(value);
            return value >= 0 && value < list.Count;
        }
        public bool MoveCurrentToFirst() { return MoveCurrentToPosition(0); }
        public bool MoveCurrentToLast() { return MoveCurrentToPosition(list.Count - 1); }
        public bool MoveCurrentToNext() { return position < list.Count && MoveCurrentToPosition(position + 1); }
        public bool MoveCurrentToPrevious() { return position >= 0 && MoveCurrentToPosition(position - 1); }
        public bool MoveCurrentTo(object item) { return MoveCurrentToPosition(item == null ? -1 : list.IndexOf(item)); }
        public bool Contains(object item) { return list.Contains(item); }

        public event EventHandler CurrentChanged;
        public event CurrentChangingEventHandler CurrentChanging { add { } remove { } }
        public event NotifyCollectionChangedEventHandler CollectionChanged { add { } remove { } }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        public IEnumerable SourceCollection { get { return list; } }
        public CultureInfo Culture { get; set; }
        public bool CanFilter { get { return false; } }
        public bool CanGroup { get { return false; } }
        public bool CanSort { get { return false; } }
        public Predicate<object> Filter { get { return null; } set { throw new NotSupportedException(); } }
        public ObservableCollection<GroupDescription> GroupDescriptions { get { return null; } }
        public ReadOnlyObservableCollection<object> Groups { get { return null; } }
        public SortDescriptionCollection SortDescriptions { get { return SortDescriptionCollection.Empty; } }
        public IDisposable DeferRefresh() { throw new NotSupportedException(); }
    }
}
