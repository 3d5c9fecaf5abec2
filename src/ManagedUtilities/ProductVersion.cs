using System;
using System.Reflection;

namespace Intuit.SYBEVAN.ManagedUtilities
{
    /// <summary>
    /// The version of this program.
    /// </summary>
    public class ProductVersion
    {
        /// <summary>
        /// Minor part of the executing assembly's version, e.g. 5 for 27.5.1234.0.
        /// </summary>
        public int Minor
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.Minor; }
        }
    }
}
