/*
 * Integer form of the stepped number field. It declares no range or conversions itself, so a
 * concrete subclass has to supply them.
 */
using UnityEngine;

public abstract class UINumberBox : UINunberField<int>
{
}
