using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BradeBex
{
    /// <summary>
    /// Lists an object's properties in the order that their PropertyOrder attributes give.
    /// Properties without one come last.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            // OrderBy is a stable sort, so properties with equal order, including all the
            // unordered ones, keep the order TypeDescriptor gave them.
            string[] names = properties.Cast<PropertyDescriptor>()
                .OrderBy(p => GetOrder(p))
                .Select(p => p.Name)
                .ToArray();
            // Sort returns a new collection in the order of the given names; the collection it is
            // called on stays unchanged.
            return properties.Sort(names);
        }

        private static int GetOrder(PropertyDescriptor property)
        {
            PropertyOrderAttribute order = (PropertyOrderAttribute)property.Attributes[typeof(PropertyOrderAttribute)];
            // A property with no attribute gets int.MaxValue, which puts it after every ordered
            // property.
            return (order == null) ? int.MaxValue : order.Order;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private int _order;

        public PropertyOrderAttribute(int order)
        {
            _order = order;
        }

        public int Order
        {
            get { return _order; }
        }
    }
}
