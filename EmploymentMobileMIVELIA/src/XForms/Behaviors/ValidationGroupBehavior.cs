using System.Collections.Generic;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Behaviors
{
    /// <summary>
    /// Gathers the ValidationBehaviors of a form (each names this as its Group). Update validates
    /// them all and sets IsValid, which a Save button's IsEnabled can bind to.
    /// </summary>
    public class ValidationGroupBehavior : Behavior<View>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationGroupBehavior), false);

        private readonly List<ValidationBehavior> _validationBehaviors = new List<ValidationBehavior>();

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public void Add(ValidationBehavior validationBehavior)
        {
            if (!_validationBehaviors.Contains(validationBehavior))
            {
                _validationBehaviors.Add(validationBehavior);
            }
        }

        public void Remove(ValidationBehavior validationBehavior)
        {
            _validationBehaviors.Remove(validationBehavior);
        }

        /// <summary>
        /// Every member is validated (no early stop), so each shows its own error.
        /// </summary>
        public void Update()
        {
            bool isValid = true;
            foreach (var validationBehavior in _validationBehaviors)
            {
                isValid &= validationBehavior.Validate();
            }
            IsValid = isValid;
        }
    }
}
