/*
 * Empty PropertyAttribute subclass used as a marker on serialized fields; it carries no data
 * itself.
 */
namespace SolvoVik.Utilities.Attributes
{
    using UnityEngine;

    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
