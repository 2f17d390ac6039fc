/*
 * Pairs inspector-editable UnityEvents for entering and leaving a state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public struct StateEvents
{
    [Tooltip("Eventos para entrada no estado.")]
    public UnityEvent onEnterState;
    [Tooltip("Eventos para saida do estado.")]
    public UnityEvent onExitState;
}
