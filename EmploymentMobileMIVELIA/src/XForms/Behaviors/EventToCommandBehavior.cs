/*
 * Attaches to a Xamarin.Forms view, finds at run time the event named by EventName through
 * reflection, and hooks a handler built from the private OnEvent method to it. When the event
 * fires, the handler picks a parameter and runs Command if CanExecute allows. The event info and
 * handler delegate are kept between attach and detach so the same delegate can be removed.
 * EventName must be set before attaching; a later change has no effect on the hooked event.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName. The command gets
    /// CommandParameter if set, else the event args passed through EventArgsConverter (with
    /// EventArgsConverterParameter), else the event args themselves.
    /// </summary>
    public class EventToCommandBehavior : BindableBehavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsConverterParameterProperty =
            BindableProperty.Create(nameof(EventArgsConverterParameter), typeof(object), typeof(EventToCommandBehavior));

        /// <summary>
        /// Kept from attach so detaching removes the exact delegate that was added; both are null
        /// while nothing is hooked.
        /// </summary>
        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        public object EventArgsConverterParameter
        {
            get => GetValue(EventArgsConverterParameterProperty);
            set => SetValue(EventArgsConverterParameterProperty, value);
        }

        protected override void OnAttachedTo(View visualElement)
        {
            base.OnAttachedTo(visualElement);

            // With no event name nothing is hooked, and detaching then does nothing because the
            // fields stay null.
            if (string.IsNullOrEmpty(EventName))
            {
                return;
            }

            // An unknown event name fails the attach with an ArgumentException rather than
            // silently doing nothing.
            _eventInfo = visualElement.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: {visualElement.GetType().Name} has no event {EventName}");
            var onEvent = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            // CreateDelegate converts OnEvent to the event's own handler type; its object
            // parameters accept reference-type sender and args, since delegate parameters are
            // contravariant for reference types.
            _handler = onEvent.CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(visualElement, _handler);
        }

        protected override void OnDetachingFrom(View view)
        {
            if (_eventInfo != null && _handler != null)
            {
                _eventInfo.RemoveEventHandler(view, _handler);
            }
            _eventInfo = null;
            _handler = null;

            base.OnDetachingFrom(view);
        }

        private void OnEvent(object sender, object eventArgs)
        {
            if (Command == null)
            {
                return;
            }

            // Example: with CommandParameter set to 5, the command gets 5 whatever the event args;
            // with it null and a converter set, it gets the converter's result for the args.
            object parameter = CommandParameter
                ?? (EventArgsConverter != null
                    ? EventArgsConverter.Convert(eventArgs, typeof(object), EventArgsConverterParameter, null)
                    : eventArgs);

            if (Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
