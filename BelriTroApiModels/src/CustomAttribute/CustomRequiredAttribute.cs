/*
 * Required-field check whose error message is always the plain text "required", whatever the field
 * name.
 */
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.CustomAttribute;

class CustomRequiredAttribute : RequiredAttribute
{
    public override string FormatErrorMessage(string name)
    {
        return "required";
    }
}
