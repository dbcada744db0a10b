/*
 * Describes one template entry with a Guid Id, type and contents strings, selected and default
 * flags, and a full path.
 */
using System;

namespace MileMex.EasySet.WindowsDesktop.Models
{
    public class TemplateItemModel
    {
        public Guid Id { get; set; }

        public string Type { get; set; }

        public string Contents { get; set; }

        /// <summary>
        /// The two flags are independent, and nothing here stops several items from being selected
        /// or default at once.
        /// </summary>
        public bool IsSelected { get; set; }
                
        public bool IsDefault { get; set; }

        public string FullPath { get; set; }

    }
}
