/*
 * Keeps an ordered list of link transforms and passes a link item through each of them in turn.
 */
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable.Services.Implementation
{
    public class LinkTransformService : ILinkTransformService
    {
        private List<LinkTransform> _transforms = new List<LinkTransform>();

        public void register(LinkTransform transform)
        {
            _transforms.Add(transform);
        }

        public void deregister(LinkTransform transform)
        {
            _transforms.Remove(transform);
        }

        public LinkItem handle(LinkItem linkItem)
        {
            foreach (var transform in _transforms)
            {
                // Each transform gets the previous one's result, so registration order decides the
                // final item; with none registered the item comes back unchanged.
                linkItem = transform(linkItem);
            }

            return linkItem;
        }
    }
}
