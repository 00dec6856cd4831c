/*
 * Describes one editor as plain data: its layout, the gsField bindings it reads, grid and column
 * settings, and the actions attached to click and focus changes. The properties only store and
 * return what they are given, and nothing here acts on them. The only behaviour is the three value
 * hooks. They let whoever owns the visual control supply how the current value is read, written
 * and announced. Code that holds just the gsEditor can then reach that value without knowing the
 * control's type.
 */
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    public class gsEditor
    {
        /// <summary>
        /// Kind of aggregate attached to a column; None is the first member, so a new editor's
        /// ColumnOperationKind is None until it is set.
        /// </summary>
        public enum ColumnOperationKindEnum
        {
            None,
            Count,
            Sum
        }

        /// <summary>
        /// Signatures of the three value hooks: a change notice carrying a sender and the new
        /// value, a getter with no arguments, and a setter.
        /// </summary>
        public delegate void CurrentValueChangedHandler(object sender, object value);
        public delegate object GetCurrentValueHandler();
        public delegate void SetCurrentValueHandler(object value);

        public event CurrentValueChangedHandler OnCurrentValueChanged;
        /// <summary>
        /// Raises OnCurrentValueChanged with exactly the sender and value passed in, so the sender
        /// need not be this editor; with no subscribers the call does nothing.
        /// </summary>
        public void CurrentValueChanged(object sender, object value)
        {
            if(OnCurrentValueChanged != null)
               OnCurrentValueChanged(sender, value);
        }

        public event GetCurrentValueHandler OnGetCurrentValue;
        /// <summary>
        /// Returns what the attached handler returns, or null when none is attached, so a null
        /// result can mean either an empty value or a missing hook. With several handlers, the
        /// delegate call yields the last one's result. Virtual, so a subclass can supply the value
        /// another way and skip the event.
        /// </summary>
        public virtual object GetCurrentValue()
        {
            if (OnGetCurrentValue != null)
                return OnGetCurrentValue();
            else
                return null;
        }

        public event SetCurrentValueHandler OnSetCurrentValue;
        /// <summary>
        /// Passes the value to the attached handlers; with none attached the value is dropped,
        /// since the editor keeps no copy of its own. It does not raise OnCurrentValueChanged.
        /// </summary>
        public virtual void SetCurrentValue(object value)
        {
            if (OnSetCurrentValue != null)
                OnSetCurrentValue(value);
        }

        /// <summary>
        /// The click, focus-gained and focus-lost actions stay null until assigned, and this class
        /// never runs them itself.
        /// </summary>
        private gsAction actionOnClick;
        public gsAction ActionOnClick
        {
            get { return actionOnClick; }
            set { actionOnClick = value; }
        }

        private gsAction actionOnGetFocus;
        public gsAction ActionOnGetFocus
        {
            get { return actionOnGetFocus; }
            set { actionOnGetFocus = value; }
        }

        private gsAction actionOnLostFocus;
        public gsAction ActionOnLostFocus
        {
            get { return actionOnLostFocus; }
            set { actionOnLostFocus = value; }
        }

        /// <summary>
        /// Untyped link to whatever object backs this editor; callers must cast it to the type they
        /// expect.
        /// </summary>
        private object componentReference;
        public object ComponentReference
        {
            get { return componentReference; }
            set { componentReference = value; }
        }

        /// <summary>
        /// DataSource, EditorDomain and EditorDomainObject are stored independently; nothing here
        /// ties the domain name to the domain object.
        /// </summary>
        private object dataSource;
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        private string editorDomain;
        public string EditorDomain
        {
            get { return editorDomain; }
            set { editorDomain = value; }
        }

        private object editorDomainObject;
        public object EditorDomainObject
        {
            get { return editorDomainObject; }
            set { editorDomainObject = value; }
        }
        
        /// <summary>
        /// Main bound field. FieldColor, FieldCodigo, FieldImage, FieldOrder, FieldSelected,
        /// FieldTexto and FieldHasChildren are further single-field bindings, each null until set.
        /// </summary>
        private gsField editorField;
        public gsField EditorField
        {
            get { return editorField; }
            set { editorField = value; }
        }

        /// <summary>
        /// Height, width and the X/Y position are plain integers with no unit or range check, and
        /// all start at 0.
        /// </summary>
        private int editorHeight;
        public int EditorHeight
        {
            get { return editorHeight; }
            set { editorHeight = value; }
        }

        /// <summary>
        /// Defaults to the zero value of gsEnum.EditorKindEnum until assigned.
        /// </summary>
        private gsEnum.EditorKindEnum editorKind;
        public gsEnum.EditorKindEnum EditorKind
        {
            get { return editorKind; }
            set { editorKind = value; }
        }

        private string editorLabel;
        public string EditorLabel
        {
            get { return editorLabel; }
            set { editorLabel = value; }
        }

        private string editorName;
        public string EditorName
        {
            get { return editorName; }
            set { editorName = value; }
        }

        /// <summary>
        /// Lets editors be nested under another gsEditor; it is null until assigned, and nothing in
        /// this class follows the chain.
        /// </summary>
        private gsEditor editorParent;
        public gsEditor EditorParent
        {
            get { return editorParent; }
            set { editorParent = value; }
        }

        private bool editorReadOnly;
        public bool EditorReadOnly
        {
            get { return editorReadOnly; }
            set { editorReadOnly = value; }
        }

        private int editorWidth;
        public int EditorWidth
        {
            get { return editorWidth; }
            set { editorWidth = value; }
        }

        private int editorXPos;
        public int EditorXPos
        {
            get { return editorXPos; }
            set { editorXPos = value; }
        }

        private int editorYPos;
        public int EditorYPos
        {
            get { return editorYPos; }
            set { editorYPos = value; }
        }

        private gsField fieldColor;
        public gsField FieldColor
        {
            get { return fieldColor; }
            set { fieldColor = value; }
        }
        
        /// <summary>
        /// Starts as the empty string rather than null, as does ColumnOperationLiteral, so string
        /// calls on a fresh editor do not meet a null reference.
        /// </summary>
        private string defaultSection = "";
        public string DefaultSection
        {
            get { return defaultSection; }
            set { defaultSection = value; }
        }

        private bool bW;
        public bool BW
        {
            get { return bW; }
            set { bW = value; }
        }

        private int maxImageWidth;
        public int MaxImageWidth
        {
            get { return maxImageWidth; }
            set { maxImageWidth = value; }
        }

        private bool mustBeTranslated;
        public bool MustBeTranslated
        {
            get { return mustBeTranslated; }
            set { mustBeTranslated = value; }
        }

        /// <summary>
        /// Stored apart from ColumnOperationKind; nothing here keeps the text and the kind
        /// consistent with each other.
        /// </summary>
        private string columnOperationLiteral = "";
        public string ColumnOperationLiteral
        {
            get { return columnOperationLiteral; }
            set { columnOperationLiteral = value; }
        }

        private ColumnOperationKindEnum columnOperationKind;
        public ColumnOperationKindEnum ColumnOperationKind
        {
            get { return columnOperationKind; }
            set { columnOperationKind = value; }
        }

        private bool isEditable;
        public bool IsEditable
        {
            get { return isEditable; }
            set { isEditable = value; }
        }

        /// <summary>
        /// Defaults to true, unlike the other grid flags, which start false.
        /// </summary>
        private bool gridMultiselect = true;
        public bool GridMultiselect
        {
            get { return gridMultiselect; }
            set { gridMultiselect = value; }
        }
        
        private gsField fieldHasChildren;
        public gsField FieldHasChildren
        {
            get { return fieldHasChildren; }
            set { fieldHasChildren = value; }
        }

        private string columnClass;
        public string ColumnClass
        {
            get { return columnClass; }
            set { columnClass = value; }
        }

        /// <summary>
        /// The four order flags are independent booleans. Nothing stops several from being true at
        /// once, and GridOrderMode is a separate setting again.
        /// </summary>
        private bool gridOrderByOrder;
        public bool GridOrderByOrder
        {
            get { return gridOrderByOrder; }
            set { gridOrderByOrder = value; }
        }

        private bool gridOrderByText;
        public bool GridOrderByText
        {
            get { return gridOrderByText; }
            set { gridOrderByText = value; }
        }

        private bool gridOrderByCode;
        public bool GridOrderByCode
        {
            get { return gridOrderByCode; }
            set { gridOrderByCode = value; }
        }

        private bool gridOrderByCount;
        public bool GridOrderByCount
        {
            get { return gridOrderByCount; }
            set { gridOrderByCount = value; }
        }

        private bool gridCanChangeValues;
        public bool GridCanChangeValues
        {
            get { return gridCanChangeValues; }
            set { gridCanChangeValues = value; }
        }

        private gsEnum.gsGridOrderModeEnum gridOrderMode;
        public gsEnum.gsGridOrderModeEnum GridOrderMode
        {
            get { return gridOrderMode; }
            set { gridOrderMode = value; }
        }

        private gsEnum.ButtonsGridModeEnum buttonsGridMode;
        public gsEnum.ButtonsGridModeEnum ButtonsGridMode
        {
            get { return buttonsGridMode; }
            set { buttonsGridMode = value; }
        }

        private gsField fieldCodigo;
        public gsField FieldCodigo
        {
            get { return fieldCodigo; }
            set { fieldCodigo = value; }
        }

        /// <summary>
        /// Null until assigned, because this class never creates the list. Callers must set it
        /// before adding fields. The getter returns the list itself, so additions through it change
        /// the editor.
        /// </summary>
        private List<gsField> fieldCollection;
        public List<gsField> FieldCollection
        {
            get { return fieldCollection; }
            set { fieldCollection = value; }
        }
        
        private gsField fieldImage;
        public gsField FieldImage
        {
            get { return fieldImage; }
            set { fieldImage = value; }
        }

        private gsField fieldOrder;
        public gsField FieldOrder
        {
            get { return fieldOrder; }
            set { fieldOrder = value; }
        }

        private gsField fieldSelected;
        public gsField FieldSelected
        {
            get { return fieldSelected; }
            set { fieldSelected = value; }
        }

        private gsField fieldTexto;
        public gsField FieldTexto
        {
            get { return fieldTexto; }
            set { fieldTexto = value; }
        }

        /// <summary>
        /// The grid cell sizing and layout fields are protected, so a subclass can read or write
        /// them directly without going through the properties. Both resize flags default to true;
        /// the sizes, rows and columns default to 0.
        /// </summary>
        protected bool gridCellsCanDecreaseSize = true;
        public bool GridCellsCanDecreaseSize
        {
            get { return gridCellsCanDecreaseSize; }
            set { gridCellsCanDecreaseSize = value; }
        }

        protected bool gridCellsCanIncreaseSize = true;
        public bool GridCellsCanIncreaseSize
        {
            get { return gridCellsCanIncreaseSize; }
            set { gridCellsCanIncreaseSize = value; }
        }

        protected int gridCellsHeight;
        public int GridCellsHeight
        {
            get { return gridCellsHeight; }
            set { gridCellsHeight = value; }
        }

        protected int gridCellsWidth;
        public int GridCellsWidth
        {
            get { return gridCellsWidth; }
            set { gridCellsWidth = value; }
        }

        protected int gridCols;
        public int GridCols
        {
            get { return gridCols; }
            set { gridCols = value; }
        }

        /// <summary>
        /// Item height and width are doubles, unlike the integer cell sizes and counts.
        /// </summary>
        private double gridItemsHeight;
        public double GridItemsHeight
        {
            get { return gridItemsHeight; }
            set { gridItemsHeight = value; }
        }

        private string gridItemsType;
        public string GridItemsType
        {
            get { return gridItemsType; }
            set { gridItemsType = value; }
        }

        private double gridItemsWidth;
        public double GridItemsWidth
        {
            get { return gridItemsWidth; }
            set { gridItemsWidth = value; }
        }

        protected int gridRows;
        public int GridRows
        {
            get { return gridRows; }
            set { gridRows = value; }
        }

        /// <summary>
        /// LabelClass, like ColumnClass, is a free-form string that is null until set.
        /// </summary>
        private string labelClass;
        public string LabelClass
        {
            get { return labelClass; }
            set { labelClass = value; }
        }
    }
}
