/*
 * Declares an empty class with no fields or behaviour.
 */
namespace EventTriggerExtension
{
    public class ButtonEventData
    {
    }
}
