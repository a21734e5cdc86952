using System;
using UnityEngine;
using peldador.Cydevex;
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.WeatherManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Items;
using peldador.Utils;
using peldador.Utils.Animations;
using Random = UnityEngine.Random;
using peldador.Cydevex.Weapons;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.MapManagement;


namespace peldador.Cydevex.PushableObject
{
    public class PushableStatue : AbstractPushableObject
    {

    }
}
