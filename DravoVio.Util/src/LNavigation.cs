using System.Collections.ObjectModel;
using System.Xml;

namespace DravoVio.Util
{
    /// <summary>
    /// Node of a device's navigation tree. Tag names the page shown for the node.
    /// The tree is read from the device's navigation XML: each element under the root gives a node
    /// from its Name, Tag and Access attributes, and its child elements give the node's children.
    /// </summary>
    public class LNavigation : LPropertyChanged
    {
        protected ObservableCollection<LNavigation> _children = new ObservableCollection<LNavigation>();
        private LLangItem _langName;
        private bool _isSelected;
        private bool _isEnabled = true;

        public string Name { get; set; }

        public string Tag { get; set; }

        public string Access { get; set; }

        public LLangItem LangName
        {
            get { return _langName; }
            set
            {
                _langName = value;
                OnPropertyChanged("LangName");
            }
        }

        public ObservableCollection<LNavigation> Children
        {
            get { return _children; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public LNavigation()
        {
            Name = string.Empty;
            Tag = string.Empty;
        }

        public void Select()
        {
            IsSelected = true;
        }

        /// <summary>
        /// Builds the children of this node from the child elements of navElement. Each new node's
        /// name passes BindSelonTypeProduitCallback, then BindCallback runs, and only the nodes that
        /// IsValid accepts for ctx are kept.
        /// </summary>
        public void Bind<T>(XmlElement navElement, object ctx) where T : LNavigation, new()
        {
            _children.Clear();
            if (navElement == null)
                return;

            foreach (XmlNode node in navElement.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                if (e == null)
                    continue;

                T nav = new T();
                nav.Tag = e.GetAttribute("Tag");
                nav.Access = e.GetAttribute("Access");
                nav.Name = nav.BindSelonTypeProduitCallback(ctx, e.GetAttribute("Name"));
                nav.BindCallback(ctx);
                if (!nav.IsValid(ctx))
                    continue;

                nav.Bind<T>(e, ctx);
                _children.Add(nav);
            }
        }

        /// <summary>
        /// Enables or disables, in children and below, every node whose Name or Tag is nameOrTag.
        /// </summary>
        public void Enable(string nameOrTag, bool enable, ObservableCollection<LNavigation> children)
        {
            foreach (LNavigation nav in children)
            {
                if (nav.Name == nameOrTag || nav.Tag == nameOrTag)
                {
                    nav.IsEnabled = enable;
                }
                Enable(nameOrTag, enable, nav.Children);
            }
        }

        protected virtual void BindCallback(object ctx)
        {
        }

        protected virtual string BindSelonTypeProduitCallback(object ctx, string Name)
        {
            return Name;
        }

        protected virtual bool IsValid(object ctx)
        {
            return true;
        }
    }
}
