using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    /// <summary>
    /// Provide a statically typed function with parameters and return type, so the call will
    /// be syntax checked at compile time and strongly typed.
    /// </summary>
    /// <param name="linkItem">The parameters for this transformation</param>
    /// <returns>a transformed link</returns>
    public delegate LinkItem LinkTransform(LinkItem linkItem);

    /// <summary>
    /// A service that maintains a list of link transforms, and defers processing to those
    /// transforms when a LinkItem is supplied to the <c>handle</c> function.
    /// </summary>
    public interface ILinkTransformService
    {
        // The protocol to use for the custom scheme to register a custom uri scheme in Android & iOS.
        public const string LinkTransformProtocol = "lt";

        /// <summary>
        /// Add a link transform
        /// </summary>
        /// <param name="transform"></param>
        void register(LinkTransform transform);

        /// <summary>
        /// Needs the same delegate instance that was registered.
        /// </summary>
        void deregister(LinkTransform transform);

        /// <summary>
        /// Accepts an input, and applies the registered transforms
        /// </summary>
        /// <param name="linkItem">The input to process</param>
        /// <returns>The transformed output</returns>
        LinkItem handle(LinkItem linkItem);
    }
}
