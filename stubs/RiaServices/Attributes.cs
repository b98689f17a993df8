// Replacement of the attributes and the web context base that the app's generated client code
// names: RIA Services' RoundtripOriginalAttribute and WebContextBase, and .NET Framework's
// System.ServiceModel.Web.WebGetAttribute, which .NET does not have. The attributes are plain marks.
namespace System.ComponentModel.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }
}

namespace System.ServiceModel.Web
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WebGetAttribute : Attribute
    {
    }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase
    {
        protected WebContextBase()
        {
            Current = this;
        }

        /// <summary>The context created last.</summary>
        public static WebContextBase Current { get; private set; }
    }
}
