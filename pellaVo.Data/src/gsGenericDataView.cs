/*
 * Holds a flat list of editor descriptors for a view and builds them from positional arguments.
 * Each EditorAdd overload creates one gsEditor, copies its arguments into it and appends it to
 * EditorCollection. The overloads differ only in whether a height, a read-only flag, a bound
 * gsField or an arbitrary data source object is supplied. Editors refer to one another through an
 * editorParent reference, which can be an editor taken back out of the list by
 * EditorCollectionFindByName.
 */
using System.Collections.Generic;
using pellaVo.Persistence;

namespace pellaVo.Data
{
    public class gsGenericDataView
    {
        #region Class Data

        /// <summary>
        /// A public list created in the constructor; editors keep the order in which they were
        /// added, and names are not checked for uniqueness.
        /// </summary>
        public List<gsEditor> EditorCollection;

        /// <summary>
        /// Stored and returned as given; the class does not use it otherwise.
        /// </summary>
        private object parent;
        private string id;

        #endregion

        #region Class Properties

        public object Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        #endregion

        #region Class Functions

        /// <summary>
        /// List.Find returns the first editor whose name matches exactly, comparing
        /// case-sensitively, or null when none does; with duplicate names, the earliest added
        /// editor wins.
        /// </summary>
        public gsEditor EditorCollectionFindByName(string theEditor)
        {
            return this.EditorCollection.Find(o => (o.EditorName == theEditor));
        }

        /// <summary>
        /// Only the parent is set here; Id stays null until it is assigned.
        /// </summary>
        public gsGenericDataView(object theParent)
        {
            this.Parent = theParent;
            this.EditorCollection = new List<gsEditor>();
        }

        /// <summary>
        /// The smallest overload: no height, no read-only flag, and the editor is bound to a
        /// gsField; any property not set here keeps the value a new gsEditor starts with.
        /// </summary>
        public void EditorAdd(gsEnum.EditorKindEnum editorKind,
                              string editorName,
                              gsEditor editorParent,
                              int editorXPos,
                              int editorYPos,
                              int editorWidth,
                              string editorLabel,
                              gsField editorField,
                              string editorDomain)
        {
            gsEditor theEditor = new gsEditor();
            theEditor.EditorKind = editorKind;
            theEditor.EditorLabel = editorLabel;
            theEditor.EditorWidth = editorWidth;
            theEditor.EditorXPos = editorXPos;
            theEditor.EditorYPos = editorYPos;
            theEditor.EditorField = editorField;
            theEditor.EditorName = editorName;
            theEditor.EditorParent = editorParent;
            theEditor.EditorDomain = editorDomain;
            this.EditorCollection.Add(theEditor);
        }

        /// <summary>
        /// Same as the previous overload, plus an explicit height.
        /// </summary>
        public void EditorAdd(gsEnum.EditorKindEnum editorKind,
                       string editorName,
                       gsEditor editorParent,
                       int editorXPos,
                       int editorYPos,
                       int editorWidth,
                       int editorHeight,
                       string editorLabel,
                       gsField editorField,
                       string editorDomain)
        {
            gsEditor theEditor = new gsEditor();
            theEditor.EditorKind = editorKind;
            theEditor.EditorLabel = editorLabel;
            theEditor.EditorWidth = editorWidth;
            theEditor.EditorHeight = editorHeight;
            theEditor.EditorXPos = editorXPos;
            theEditor.EditorYPos = editorYPos;
            theEditor.EditorField = editorField;
            theEditor.EditorName = editorName;
            theEditor.EditorParent = editorParent;
            theEditor.EditorDomain = editorDomain;
            this.EditorCollection.Add(theEditor);
        }

        /// <summary>
        /// Adds the read-only flag, passed last after editorDomain.
        /// </summary>
        public void EditorAdd(gsEnum.EditorKindEnum editorKind,
                      string editorName,
                      gsEditor editorParent,
                      int editorXPos,
                      int editorYPos,
                      int editorWidth,
                      int editorHeight,
                      string editorLabel,
                      gsField editorField,
                      string editorDomain,
                      bool readOnly)
        {
            gsEditor theEditor = new gsEditor();
            theEditor.EditorKind = editorKind;
            theEditor.EditorLabel = editorLabel;
            theEditor.EditorWidth = editorWidth;
            theEditor.EditorHeight = editorHeight;
            theEditor.EditorXPos = editorXPos;
            theEditor.EditorYPos = editorYPos;
            theEditor.EditorField = editorField;
            theEditor.EditorName = editorName;
            theEditor.EditorParent = editorParent;
            theEditor.EditorDomain = editorDomain;
            theEditor.EditorReadOnly = readOnly;
            this.EditorCollection.Add(theEditor);
        }

        /// <summary>
        /// Takes a data source object in place of a gsField, so EditorField is left unset and no
        /// read-only flag is given.
        /// </summary>
        public void EditorAdd(gsEnum.EditorKindEnum editorKind,
                       string editorName,
                       gsEditor editorParent,
                       int editorXPos,
                       int editorYPos,
                       int editorWidth,
                       int editorHeight,
                       string editorLabel,
                       object dataSource,
                       string editorDomain)
        {
            gsEditor theEditor = new gsEditor();
            theEditor.EditorKind = editorKind;
            theEditor.EditorLabel = editorLabel;
            theEditor.EditorWidth = editorWidth;
            theEditor.EditorHeight = editorHeight;
            theEditor.EditorXPos = editorXPos;
            theEditor.EditorYPos = editorYPos;
            theEditor.DataSource = dataSource;
            theEditor.EditorName = editorName;
            theEditor.EditorParent = editorParent;
            theEditor.EditorDomain = editorDomain;

            this.EditorCollection.Add(theEditor);
        }

        /// <summary>
        /// Data-source variant with a read-only flag; here readOnly comes before editorDomain, the
        /// reverse of the gsField overload, so positional arguments must follow this order.
        /// </summary>
        public void EditorAdd(gsEnum.EditorKindEnum editorKind,
                              string editorName,
                              gsEditor editorParent,
                              int editorXPos,
                              int editorYPos,
                              int editorWidth,
                              int editorHeight,
                              string editorLabel,
                              object dataSource,
                              bool readOnly,
                              string editorDomain)
        {
            gsEditor theEditor = new gsEditor();
            theEditor.EditorKind = editorKind;
            theEditor.EditorLabel = editorLabel;
            theEditor.EditorWidth = editorWidth;
            theEditor.EditorHeight = editorHeight;
            theEditor.EditorXPos = editorXPos;
            theEditor.EditorYPos = editorYPos;
            theEditor.DataSource = dataSource;
            theEditor.EditorName = editorName;
            theEditor.EditorParent = editorParent;
            theEditor.EditorReadOnly = readOnly;
            theEditor.EditorDomain = editorDomain;

            this.EditorCollection.Add(theEditor);
        }

        #endregion
    }
}
