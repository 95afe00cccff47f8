using System.Collections.ObjectModel;
using System.ComponentModel;
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;
using Employment.Mobile.MIVELIA.XForms.Validators.Implementations;
using Employment.Mobile.Base.Portable;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Behaviors
{
    /// <summary>
    /// Checks the named property of the attached view when that property changes or focus leaves.
    /// If a Group is set, the group updates instead of this behavior.
    /// </summary>
    public class ValidationBehavior : Behavior<View>
    {
        private View _view;
        private View _validationTargetView;
        private BindableObject _validationTarget;

        /// <summary>
        /// All validators see the same value. Their order matters, because only the first failure's
        /// message is kept.
        /// </summary>
        public ObservableCollection<IValidator> Validators { get; set; } = new ObservableCollection<IValidator>();
        /// <summary>
        /// Must name a public property of the attached view. Otherwise GetProperty returns null and
        /// Validate throws.
        /// </summary>
        public string PropertyName { get; set; }
        public ValidationGroupBehavior Group { get; set; }
        public BindableObject ValidationTarget
        {
            get => _validationTarget;

            set
            {
                _validationTarget = value;
                // This is null when the target is not a View, and the error style then receives
                // null.
                _validationTargetView = _validationTarget as View;
            }
        }

        private IErrorStyle _style = new BasicErrorStyle();

        public bool Validate()
        {
            bool valid = true;
            string lastError = string.Empty;

            foreach (IValidator validator in Validators)
            {
                // Get the value of the bound property. Since all we are working with is views, we aren't concerned with dynamic reflection like you would
                // want to do in MVVM.
                object boundPropertyValue = _view.GetType()
                                                 .GetProperty(this.PropertyName)
                                                 .GetValue(_view);

                // Extract the boolean, string, or AdwCode value from the bound object, we expect when working with various views.
                // If you need to support a view type not listed here, you will need to add to the if/else-if block below.
                string valueToValidate = string.Empty;
                // Other types, and a null bool?, are validated as the empty string. A bool becomes
                // "True" or "False".
                bool result;

                if (boundPropertyValue is string)
                    valueToValidate = boundPropertyValue as string;
                else if (boundPropertyValue is AdwCode)
                    valueToValidate = (boundPropertyValue as AdwCode)?.Code ?? string.Empty;
                else if (boundPropertyValue is bool)
                {
                    bool localValue = (bool)boundPropertyValue;
                    valueToValidate = $"{localValue}";
                }
                else if (boundPropertyValue is bool?)
                {
                    bool? localValue = boundPropertyValue as bool?;
                    valueToValidate = $"{localValue}";
                }

                // Use the validator provided
                result = validator.Validate(valueToValidate);

                // Update our internal state
                valid &= result;
                Serilog.Log.Verbose($"ValidationBehavior.Validate: Validator {validator.Name} says the field is {(result ? "valid" : "invalid")}");

                // Store off the first error encountered
                if ((_view.IsFocused || _view is Switch) && !result)
                {
                    lastError = validator.Message;
                    // A message is captured only when it can be shown. Otherwise every validator
                    // runs and only the combined result is kept.
                    break;
                }
            }

            // Determine how we want to display errors. Errors only show when the element is focused.
            if (_view.IsFocused || _view is Switch)
            {
                // For other unfocused views the displayed error is left as it was. Only the return
                // value changes.
                if (!valid)
                    _style.ShowError(_view, _validationTargetView, lastError);
                else
                    _style.RemoveError(_view, _validationTargetView);
            }

            // This is true when Validators is empty.
            return valid;
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);

            _view = bindable as View;
            _view.PropertyChanged += OnPropertyChanged;
            _view.Unfocused += OnUnFocused;
            // Group is read only here, so a Group assigned after attaching is never registered.
            Group?.Add(this);
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);

            _view.PropertyChanged -= OnPropertyChanged;
            _view.Unfocused -= OnUnFocused;
            Group?.Remove(this);
        }

        // Trigger validation after focus has been lost. This will prevent styles from updating the UI while the source control has focus,
        // as well as trigger validation for the source control after focus has been lost.
        void OnUnFocused(object sender, FocusEventArgs e)
        {
            // Trigger group validation instead of individual if group is available, otherwise, validate
            if (Group != null)
                Group.Update();
            else
                Validate();
        }

        /// <summary>
        /// Changes to any other property are ignored.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only validate when we get PropertyChange notice
            if (e.PropertyName == PropertyName)
            {
                // Trigger group validation instead of individual if group is available, otherwise, validate
                if (Group != null)
                    Group.Update();
                else
                    Validate();
            }
        }
    }
}
