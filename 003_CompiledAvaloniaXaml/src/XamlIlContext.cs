// Stands in for the context class that the XamlIl compiler emitted beside the builders in
// CompiledAvaloniaXaml. It lives in the global namespace so that it does not share a name with the
// context that Avalonia 11's compiler emits into this assembly.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;

internal class XamlIlContext
{
    /// <summary>
    /// One object answers every service a markup extension or converter may ask for while the
    /// builders run. PushParent and PopParent must pair last-in-first-out, since PopParent removes
    /// the last entry; a pop on an empty stack throws ArgumentOutOfRangeException.
    /// </summary>
    internal class Context<T> : IServiceProvider, ITypeDescriptorContext, IRootObjectProvider, IAvaloniaXamlIlParentStackProvider, IProvideValueTarget, IUriContext
    {
        private readonly IServiceProvider _parentServiceProvider;
        private readonly object[] _staticProviders;
        private readonly List<object> _parents = new List<object>();

        public T RootObject;
        public object IntermediateRoot;
        public object ProvideTargetProperty;
        public INameScope AvaloniaNameScope;

        public Context(IServiceProvider serviceProvider, object[] staticProviders, string baseUri)
        {
            _parentServiceProvider = serviceProvider;
            _staticProviders = staticProviders;
            // A null baseUri leaves BaseUri null; a relative string throws UriFormatException,
            // because the Uri(string) constructor needs an absolute URI.
            BaseUri = baseUri == null ? null : new Uri(baseUri);
            // Reuses the outer provider's name scope when it offers one, so nested loads register
            // names in the same scope; otherwise a new, empty NameScope is used.
            AvaloniaNameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();
        }

        public Uri BaseUri { get; set; }

        public void PushParent(object parent) => _parents.Add(parent);

        public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

        /// <summary>
        /// Lookup order matters: static providers first, with the first match in array order
        /// winning, then the name scope, then this context for any interface it implements, then
        /// the parent. A static provider that implements IProvideValueTarget therefore hides this
        /// context's own. staticProviders must not be null, or the loop throws.
        /// </summary>
        public object GetService(Type serviceType)
        {
            foreach (var provider in _staticProviders)
                if (serviceType.IsInstanceOfType(provider))
                    return provider;
            if (serviceType == typeof(INameScope))
                return AvaloniaNameScope;
            if (serviceType.IsInstanceOfType(this))
                return this;
            return _parentServiceProvider?.GetService(serviceType);
        }

        /// <summary>
        /// Innermost first: after pushing A then B, with a parent that yields [P], this gives [B,
        /// A, P].
        /// </summary>
        IEnumerable<object> IAvaloniaXamlIlParentStackProvider.Parents =>
            Enumerable.Reverse(_parents).Concat(
                (_parentServiceProvider?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlParentStackProvider)?.Parents ?? Enumerable.Empty<object>());

        object IRootObjectProvider.RootObject => RootObject;
        object IRootObjectProvider.IntermediateRootObject => IntermediateRoot;
        /// <summary>
        /// The most recently pushed parent, or null while the stack is empty.
        /// </summary>
        object IProvideValueTarget.TargetObject => _parents.LastOrDefault();
        object IProvideValueTarget.TargetProperty => ProvideTargetProperty;

        IContainer ITypeDescriptorContext.Container => null;
        object ITypeDescriptorContext.Instance => null;
        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor => null;
        void ITypeDescriptorContext.OnComponentChanged() { }
        bool ITypeDescriptorContext.OnComponentChanging() => false;
    }
}
