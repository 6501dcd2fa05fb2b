using System;
using System.ComponentModel;
using System.Reflection;

namespace BradeBex.Localization
{
    /// <summary>
    /// A class of display labels. Its [LocalizedString] properties hold the texts, and the two
    /// hooks run before and after they are filled.
    /// </summary>
    public interface ILocalizable
    {
        void OnBeginLocalize();
        void OnEndLocalize();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LocalizedStringAttribute : Attribute
    {
        public string DefaultValue { get; set; }
    }

    /// <summary>
    /// Fills labels with their default texts, and resolves "ClassName.Property" to that property
    /// of the class's shared Instance.
    /// </summary>
    public static class Localizer
    {
        public static void SetDefaults(ILocalizable localizable)
        {
            // The hooks wrap the whole fill: Begin runs before the first property is set and End
            // after the last.
            localizable.OnBeginLocalize();
            // Only public properties are seen, and each marked one needs a setter. A missing
            // DefaultValue sets the property to null.
            foreach (PropertyInfo property in localizable.GetType().GetProperties())
            {
                LocalizedStringAttribute attribute = (LocalizedStringAttribute)Attribute.GetCustomAttribute(property, typeof(LocalizedStringAttribute));
                if (attribute != null)
                {
                    property.SetValue(localizable, attribute.DefaultValue, null);
                }
            }
            localizable.OnEndLocalize();
        }

        public static string GetString(string key)
        {
            // The key must be "ClassName.Property". Only the first two parts are used, and a key
            // without a dot throws IndexOutOfRangeException.
            string[] parts = key.Split('.');
            // The class is searched for in the BradeBex namespace of this assembly. If it is
            // missing, TypeLoadException is thrown.
            Type type = typeof(Localizer).Assembly.GetType("BradeBex." + parts[0], true);
            // The class must have a public static Instance property.
            object instance = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
            return (string)type.GetProperty(parts[1]).GetValue(instance, null);
        }
    }

    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private string _key;

        public LocalizedDisplayNameAttribute(string key)
        {
            _key = key;
        }

        public override string DisplayName
        {
            // The key is resolved on every read, so a change to the Instance texts shows without
            // rebuilding the attribute.
            get { return Localizer.GetString(_key); }
        }
    }

    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private string _key;

        public LocalizedDescriptionAttribute(string key)
        {
            _key = key;
        }

        public override string Description
        {
            get { return Localizer.GetString(_key); }
        }
    }

    public class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string key)
            : base(key)
        {
        }

        /// <summary>
        /// The base class passes the key given to the constructor here.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return Localizer.GetString(value);
        }
    }
}
