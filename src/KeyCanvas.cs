/*
 * Declares an empty class marked obsolete, with no members or behavior.
 */
using System;

[Obsolete]
class KeyCanvas
{
}
