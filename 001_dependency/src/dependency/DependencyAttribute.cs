using System;
using UnityEngine;

namespace dependency
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DependencyAttribute : Attribute
    {
        /// <summary>
        /// dependency instance name, empty by default
        /// </summary>
        private string name = string.Empty;

        public DependencyAttribute(){}

        /// <summary>
        /// if true igniore still set dependent member to non null state, replace any time they're are
        /// </summary>
        public bool ReplaceNonNull { get; set; }

        /// <summary>
        /// Empty by default, matching the default name used by Register.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool NotRequired { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PreloadAttribute : DependencyAttribute
    {
        /// <summary>
        /// A missing provider leaves the field null instead of throwing.
        /// </summary>
        public PreloadAttribute() => NotRequired = true;
    }
}
