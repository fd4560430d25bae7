/*
 * Holds an ordered list of tournament data components set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentSequence : MonoBehaviour
{
    public List<TournamentData> sequence;
}
