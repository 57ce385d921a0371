/*
 * Attribute applicable only to classes; it carries no data.
 */
using System;

namespace Lorlatra.Windows.Forms.Persisted
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PersistableAttribute : Attribute
    {
        public PersistableAttribute()
        {
        }
    }
}
