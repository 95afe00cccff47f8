/*
 * Makes a behavior share the binding context of the element it is attached to, so bindings
 * declared on the behavior resolve against the same object. On attach it stores the element,
 * copies any existing context and subscribes to later changes, each of which copies the context
 * again.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Behaviors
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T visualElement)
        {
            base.OnAttachedTo(visualElement);

            AssociatedObject = visualElement;
            // A null context on the element leaves whatever context the behavior already has.
            if (visualElement.BindingContext != null)
                BindingContext = visualElement.BindingContext;

            visualElement.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, System.EventArgs e) => OnBindingContextChanged();

        protected override void OnDetachingFrom(T view)
        {
            view.BindingContextChanged -= OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
