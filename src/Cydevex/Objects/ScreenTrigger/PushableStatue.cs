/*
 * Gives the statue every behaviour of AbstractPushableObject, adding nothing of its own.
 */
using System;
using UnityEngine;
using peldador.Cydevex;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Utils;
using peldador.Utils.Animations;
using Random = UnityEngine.Random;
using peldador.Cydevex.Weapons;
using peldador.Cydevex.Characters.Bosses;


namespace peldador.Cydevex.PushableObject
{
    public class PushableStatue : AbstractPushableObject
    {

    }
}
