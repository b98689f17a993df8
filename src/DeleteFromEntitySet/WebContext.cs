/*
 * Typed application web context. The static Current hides the base property and casts
 * WebContextBase.Current to this type, so the cast throws if another context type is current.
 */
namespace DeleteFromEntitySet
{
    using System.ServiceModel.DomainServices.Client.ApplicationServices;
    using System.Windows.Browser;
    
    
    public sealed class WebContext : WebContextBase
    {
        public WebContext() {
        }
        
        /// <summary>
        /// Gets the current instance of the <see cref="WebContext"/>.
        /// </summary>
        public static new DeleteFromEntitySet.WebContext Current {
            get {
                return ((DeleteFromEntitySet.WebContext)(WebContextBase.Current));
            }
        }
    }
}
