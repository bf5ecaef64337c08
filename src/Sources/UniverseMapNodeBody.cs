/*
 * A universe body type adding nothing to the base two-color pooled body.
 */
using UnityEngine;
using DigitalRuby.RainMaker;
using ConfigSystem;

namespace BellaLix
{
	public class UniverseMapNodeBody : MapNodeBody
    {
    }
}
