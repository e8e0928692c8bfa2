/*
 * Serializable state for the units base, with no fields of its own.
 */
using System;

namespace Belmera.Game.LevelObject.Components.UnitsBase
{
	[Serializable]
	public class UnitsBaseComponentState : BaseComponentState<UnitsBaseStateType> { }
}
