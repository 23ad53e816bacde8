// .NET Framework config type replacement: System.Net.Configuration.SmtpSpecifiedPickupDirectoryElement is not in .NET 10.
namespace System.Net.Configuration
{
    public sealed class SmtpSpecifiedPickupDirectoryElement
    {
        public SmtpSpecifiedPickupDirectoryElement()
        {
        }
    }
}
