using System;

namespace VcrApp.Annotations
{
    /// <summary>
    ///     Indicates that the value of the marked element could be <c>null</c> sometimes,
    ///     so checking for <c>null</c> is required before its usage
    /// </summary>
    /// <example><code>
    /// [CanBeNull] public object Test() { return null; }
    /// public void UseTest() {
    ///   var p = Test();
    ///   var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
    /// }
    /// </code></example>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
        AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute
    {
        public CanBeNullAttribute() { }
    }

        /// <summary>
        ///     Indicates that the value of the marked element could never be <c>null</c>
        /// </summary>
        /// <example><code>
        /// [NotNull] public object Foo() {
        ///   return null; // Warning: Possible 'null' assignment
        /// }
        /// </code></example>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
        AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    {
        public NotNullAttribute() { }
    }

    /// <summary>
    ///     Indicates whether the marked element should be localized
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        public LocalizationRequiredAttribute() : this(true)
        {
        }

        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        public bool Required { get; private set; }
    }

    /// <summary>
    ///     Indicates that the marked parameter holds the name of a parameter of the calling method
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
        public InvokerParameterNameAttribute() { }
    }

        /// <summary>
        ///     Indicates that the method is contained in a type that implements System.ComponentModel.INotifyPropertyChanged interface
        ///     and this method is used to notify that some property value changed
        ///     The method should be non-static and conform to one of the supported signatures:
        ///     <list>
        ///         <item><c>NotifyChanged(string)</c></item>
        ///         <item><c>NotifyChanged(params string[])</c></item>
        ///         <item><c>NotifyChanged{T}(Expression{Func{T}})</c></item>
        ///         <item><c>NotifyChanged{T,U}(Expression{Func{T,U}})</c></item>
        ///         <item><c>SetProperty{T}(ref T, T, string)</c></item>
        ///     </list>
        /// </summary>
        /// <example>
        /// public class Foo : INotifyPropertyChanged
        /// {
        ///    public event PropertyChangedEventHandler PropertyChanged;
        /// 
        ///    [NotifyPropertyChangedInvocator]
        ///    protected virtual void NotifyChanged(string propertyName) { ... }
        /// 
        ///    private string _name;
        ///    public string Name
        ///    {
        ///      get { return _name; }
        ///      set { _name = value; NotifyChanged("LastName"); /* Warning */ }
        ///    }
        /// }
        /// Examples of generated notifications:
        /// <list>
        ///   <item><c>NotifyChanged("Property")</c></item>
        ///   <item><c>NotifyChanged(() =&gt; Property)</c></item>
        ///   <item><c>NotifyChanged((VM x) =&gt; x.Property)</c></item>
        ///   <item><c>SetProperty(ref myField, value, "Property")</c></item>
        /// </list>
        /// </example>
        [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
        public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
        {
            public NotifyPropertyChangedInvocatorAttribute()
            {
            }

            public NotifyPropertyChangedInvocatorAttribute(string parameterName)
            {
                ParameterName = parameterName;
            }

            public string ParameterName { get; private set; }
        }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        public StringFormatMethodAttribute([NotNull] string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        [NotNull]
        public string FormatParameterName { get; private set; }
    }
}
