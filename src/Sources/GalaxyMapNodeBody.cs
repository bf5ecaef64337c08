/*
 * A galaxy body type with no behavior beyond the celestial body base.
 */
using UnityEngine;
using DigitalRuby.RainMaker;
using ConfigSystem;

namespace BellaLix
{
    public class GalaxyMapNodeBody : CelestialMapNodeBody
    {
    }
}
