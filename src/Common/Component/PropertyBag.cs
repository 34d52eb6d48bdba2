/*
 * Lets a property grid show and edit a changing set of rows with no object behind it that stores
 * their values. The bag answers GetProperties by building a new Descriptor for each PropertySpec
 * in its list, adding the spec's category and description to its own attributes. Each read or
 * write on a descriptor becomes a PropertySpecEventArgs raised on the bag's GetValue or SetValue
 * event. A read starts from the spec's default value, which a handler may replace. A spec added to
 * Properties shows up the next time properties are asked for.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Agilent.SignalStudio.Common.Component
{
	/// <summary>
	/// Shared by both bag events: on a read a handler may set e.Value, and on a write it takes the
	/// new value from e.Value.
	/// </summary>
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

	/// <summary>
	/// Carries the spec of the row being read or written and its value.
	/// </summary>
	public class PropertySpecEventArgs : EventArgs
	{
		private PropertySpec m_property;
		/// <summary>
		/// Settable so that a GetValue handler can replace the default value a read starts with.
		/// </summary>
		private object m_value;

		public PropertySpecEventArgs(PropertySpec property, object value)
		{
			m_property = property;
			m_value = value;
		}

		public PropertySpec Property
		{
			get{return m_property;}
		}

		public object Value
		{
			get{return m_value;}
			set{m_value = value;}
		}
	}

	/// <summary>
	/// Describes one row of a PropertyBag: its name, type, category, description and default value.
	/// </summary>
	public class PropertySpec
	{
		private string m_name;
		private Type m_type;
		private string m_category;
		private string m_description;
		private object m_defaultValue;
		/// <summary>
		/// Starts empty so CreateDescriptor can copy it into a list even when no attributes were
		/// set.
		/// </summary>
		private Attribute[] m_attributes = new Attribute[0];

		public PropertySpec(string name, Type type, string category, string description, object defaultValue)
		{
			m_name = name;
			m_type = type;
			m_category = category;
			m_description = description;
			m_defaultValue = defaultValue;
		}

		public string Name
		{
			get{return m_name;}
		}

		public Attribute[] Attributes
		{
			get{return m_attributes;}
			set{m_attributes = value;}
		}

		/// <summary>
		/// The grid's view of the spec: every read and write goes to the bag's GetValue and SetValue events.
		/// </summary>
		internal class Descriptor : PropertyDescriptor
		{
			private PropertySpec m_spec;
			private PropertyBag m_bag;

			/// <summary>
			/// The spec's name becomes the descriptor name, which is the key that
			/// TypeDescriptor.GetProperties(bag)["Level"] looks up.
			/// </summary>
			public Descriptor(PropertySpec spec, PropertyBag bag, Attribute[] attributes) : base(spec.m_name, attributes)
			{
				m_spec = spec;
				m_bag = bag;
			}

			public override Type ComponentType
			{
				get{return typeof(PropertyBag);}
			}

			public override bool IsReadOnly
			{
				// A row is read-only only when the spec's attributes include a ReadOnlyAttribute
				// that marks it read-only; with no such attribute the grid lets the user edit it.
				get{return Attributes.Contains(ReadOnlyAttribute.Yes);}
			}

			public override Type PropertyType
			{
				get{return m_spec.m_type;}
			}

			public override bool CanResetValue(object component)
			{
				// The row has no reset, and ResetValue below does nothing.
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				// Returning false means the value is never treated as changed from its default, so
				// the grid does not show it in bold.
				return false;
			}

			public override object GetValue(object component)
			{
				// The component argument is ignored and the bag given at creation is used. For
				// example, with a default of 5, a handler that does nothing returns 5, and one
				// that sets e.Value to 9 returns 9.
				PropertySpecEventArgs e = new PropertySpecEventArgs(m_spec, m_spec.m_defaultValue);
				m_bag.OnGetValue(e);
				return e.Value;
			}

			public override void SetValue(object component, object value)
			{
				// Nothing is stored here, so with no SetValue handler the write is lost.
				m_bag.OnSetValue(new PropertySpecEventArgs(m_spec, value));
			}
		}

		internal Descriptor CreateDescriptor(PropertyBag bag)
		{
			// Copying keeps the category and description out of the spec's own array, so repeated
			// calls don't add them twice.
			List<Attribute> attributes = new List<Attribute>(m_attributes);
			attributes.Add(new CategoryAttribute(m_category));
			attributes.Add(new DescriptionAttribute(m_description));
			return new Descriptor(this, bag, attributes.ToArray());
		}
	}

	/// <summary>
	/// An object whose properties are the specs it holds, so a PropertyGrid shows one row per spec.
	/// Values are not stored here; they are read and written through the GetValue and SetValue events.
	/// </summary>
	public class PropertyBag : ICustomTypeDescriptor
	{
		private List<PropertySpec> m_properties = new List<PropertySpec>();

		public event PropertySpecEventHandler GetValue;
		public event PropertySpecEventHandler SetValue;

		public List<PropertySpec> Properties
		{
			get{return m_properties;}
		}

		internal void OnGetValue(PropertySpecEventArgs e)
		{
			// An event with no subscribers is null, so it must be checked before it is raised.
			if (GetValue != null)
				GetValue(this, e);
		}

		internal void OnSetValue(PropertySpecEventArgs e)
		{
			if (SetValue != null)
				SetValue(this, e);
		}

		#region ICustomTypeDescriptor

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// The attributes filter is ignored, so every spec is returned in list order, each with
			// a newly built descriptor.
			PropertyDescriptorCollection descriptors = new PropertyDescriptorCollection(null);
			foreach (PropertySpec spec in m_properties)
				descriptors.Add(spec.CreateDescriptor(this));
			return descriptors;
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(null);
		}

		public AttributeCollection GetAttributes()
		{
			// Passing true makes TypeDescriptor read the type's own metadata instead of calling
			// back into this ICustomTypeDescriptor, which would call itself again.
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return null;
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// The bag itself is the component that is passed to each descriptor call.
			return this;
		}
		#endregion
	}
}
