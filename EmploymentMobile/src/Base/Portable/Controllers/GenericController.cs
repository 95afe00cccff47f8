/*
 * Base for controllers that pair a view with a model, both of which must be non-null at
 * construction or it throws. Subclasses supply their asynchronous setup through Initialise. They
 * may also store a cancellation source, which CancelAsyncCall uses to cancel pending work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable.Controllers
{
    public abstract class GenericController<View, Model> : IController where View : class where Model : class
    {
        protected View view;
        protected Model model;

        /// <summary>
        /// Stays null until a subclass assigns it, and CancelAsyncCall does nothing while it is
        /// null.
        /// </summary>
        protected CancellationTokenSource cancellationTokenSource;

        public GenericController(View view, Model model)
        {
            this.view = view;
            this.model = model;
            if (this.view == null)
            {
                throw new ArgumentNullException("View can't be null!");
            }

            if (this.model == null)
            {
                throw new ArgumentNullException("Model can't be null!");
            }
        }

        public abstract Task Initialise();

        // Cancel any pending async call
        public void CancelAsyncCall()
        {
            if (cancellationTokenSource != null)
            {
                if (cancellationTokenSource.Token.CanBeCanceled)
                {
                    cancellationTokenSource.Cancel();
                }
            }
        }
    }
}
