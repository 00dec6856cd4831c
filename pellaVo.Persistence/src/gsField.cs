/*
 * Holds one bound field's description and its current value: name, domain, kind, size, read-only,
 * required and code flags, a default, and unbound details. Only Value has behaviour. Its setter
 * stores the new object and raises OnFieldValueChanged, passing the field as sender, when the
 * value differs from the old one. Every other property simply stores what it is given.
 */
namespace pellaVo.Persistence
{
    public class gsField
    {
        public delegate void FieldValueChangedHandler(object sender);

        public event FieldValueChangedHandler OnFieldValueChanged;

        private object dataSource;
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        private string fieldDomain;
        public string FieldDomain
        {
            get { return fieldDomain; }
            set { fieldDomain = value; }
        }

        private gsEnum.FieldKindEnum fieldKind;
        public gsEnum.FieldKindEnum FieldKind
        {
            get { return fieldKind; }
            set { fieldKind = value; }
        }

        private string fieldName;
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        private bool fieldOnlyRead;
        public bool FieldOnlyRead
        {
            get { return fieldOnlyRead; }
            set { fieldOnlyRead = value; }
        }

        private bool fieldRequired;
        public bool FieldRequired
        {
            get { return fieldRequired; }
            set { fieldRequired = value; }
        }

        private bool fieldIsCode;
        public bool FieldIsCode
        {
            get { return fieldIsCode; }
            set { fieldIsCode = value; }
        }

        private int fieldSize;
        public int FieldSize
        {
            get { return fieldSize; }
            set { fieldSize = value; }
        }

        /// <summary>
        /// The != below compares object references, not contents. Setting a boxed int 5 over
        /// another boxed 5 counts as a change and raises the event. Assigning the same string
        /// instance, or null over null, does not.
        /// </summary>
        private object value;
        public object Value
        {
            get { return this.value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    if (OnFieldValueChanged != null)
                        OnFieldValueChanged(this);
                }
            }
        }

        /// <summary>
        /// Kept apart from Value; nothing here copies the default into Value.
        /// </summary>
        private object fieldDefaultValue;
        public object FieldDefaultValue
        {
            get { return fieldDefaultValue; }
            set { fieldDefaultValue = value; }
        }

        /// <summary>
        /// IsUnbound and UnboundInfo are set independently; nothing requires UnboundInfo to be
        /// present when IsUnbound is true.
        /// </summary>
        private bool isUnbound;
        public bool IsUnbound
        {
            get { return isUnbound; }
            set { isUnbound = value; }
        }

        private gsUnbound unboundInfo;
        public gsUnbound UnboundInfo
        {
            get { return unboundInfo; }
            set { unboundInfo = value; }
        }

        private object fieldDomainObject;
        public object FieldDomainObject
        {
            get { return fieldDomainObject; }
            set { fieldDomainObject = value; }
        }

        private string fieldDomainNext;
        public string FieldDomainNext
        {
            get { return fieldDomainNext; }
            set { fieldDomainNext = value; }
        }
    }
}
