/*
 * Declares a drawer type that adds no members of its own.
 */
using TalbevikCor;

public class HieProperties_Subtitle : PropertyDrawer
{
}
