/*
 * Wraps a file-backed property of type TProp in a minimal object named "ProxyDummy" and holds it
 * through a Child link. Unit and child lists are not stored here; they are read and written
 * through the owning document, cast to IUnitChange or PropertyDocumentBase. Both SetModified
 * overrides do nothing, so changes never mark this owner modified. Initialize must run before
 * Property is used, because the constructor creates only the empty link.
 */
namespace IXRANEX.Managed
{
    using History;
    using System;
    using System.Xml.Serialization;

    public class FilePropertyOwner<TProp> : Managed.Object<ObjectEventCore>
		where TProp : Managed.Property, Managed.IFileProperty, new()
	{
        #region   member

        private Child<TProp, ObjectBase.None> child;

        #endregion

        public FilePropertyOwner() :
            base("ProxyDummy", null)
        {
            child = new Child<TProp, ObjectBase.None>(this);
        }

        public override void Initialize(Unit.ConvertFactor factor)
        {
            // Each call replaces any existing property with a new TProp, and base.Initialize is
            // not called.
            Property = new TProp();
            Property.Initialize(factor);
        }

        protected override void SetModified()
        {
        }

        protected override void SetModified(
            ModifiedResult.ModifiedType type)
        {
        }

        public new Unit Unit
        {
            get
            {
                // Reading Unit dereferences Document, so it needs a document, while setting it
                // without one is ignored.
                return Document.GetCopyOfUnit();
            }
            set
            {
                SetUnit(value);
            }
        }

        private void SetUnit(Unit unit)
        {
            if (null != Document)
            {
                IUnitChange change = (IUnitChange)Document;
                change.ChangeUnit(unit);
            }
        }

        [XmlArray()]
        [XmlArrayItem("Child", typeof(AbstractXmlSerializer<ObjectBase>))]
        public ObjectBase[] Childs
        {
            get
            {
                // Without a document, Childs reads as null and assignments are dropped.
                if (null == Document)
                    return null;
                return IFilePropertyImpl.GetChilds((PropertyDocumentBase)Document);
            }
            set
            {
                if (null != Document)
                    IFilePropertyImpl.SetChilds(value, (PropertyDocumentBase)Document);
            }
        }

        public new TProp Property
        {
            get
            {
                return child.Object;
            }
            set
            {
                child.Object = value;
            }
        }
    }
}
