/*
 * Holds fixed tuning data for the player, eleven enemy types and three bosses in two static
 * dictionaries keyed by the character's runtime type. The static constructor builds both tables
 * once, before first use. The two generic getters look up an entry by type and cast it to the
 * configuration class the caller names. Every caller gets the same instance back, so a change made
 * through one reference shows up in every later lookup. Only the constructor writes to the tables.
 */
using UnityEngine;
using System;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.Characters.Bosses;
using System.Collections.Generic;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Configurations.FishingRod;
using peldador.Cydevex.Characters;

namespace peldador.Cydevex
{
    /// <summary>
    /// The class is static, so there is no instance to create, and its fields are private, so the
    /// getters below are the only way out for the data. A type with no key, or a T that does not
    /// match the stored object, fails at lookup rather than at startup. A new character type
    /// therefore needs an entry here before any code asks for it.
    /// </summary>
    public static class CharactersConfigurations {

        #region Private attributes

        /// <summary>
        /// Holds twelve entries: the MainCharacter and eleven enemy types. Values are typed as the
        /// CharacterConfiguration base but are instances of named subclasses, and some subclasses
        /// are shared. SimpleFishEnemy, ZombieFishEnemy and PiranhaEnemy all use
        /// EnemyConfiguration, and the three slime sizes all use SlimeConfiguration. Every entry's
        /// knockback covers Distance 150 over TimeToTravel 0.3, an average of 500 units per second.
        /// Only StunningTime differs, from 0 for the MainCharacter up to 0.4 for SimpleFishEnemy
        /// and PufferfishEnemy.
        /// </summary>
        private static Dictionary<Type, CharacterConfiguration> _sCharactersConfigurations;
        /// <summary>
        /// Holds three entries: BlowfishBoss, ShamanBoss and CydevexBoss. Each value carries an
        /// AttackConfigurations dictionary keyed by object and filled with enum values, which are
        /// boxed on insertion. A boxed enum equals only a value of the same enum type and number,
        /// so a lookup must pass the matching attack-type enum. An int, or a different enum with
        /// the same number, finds nothing. The three CameraFocusOffset vectors differ only in Z:
        /// 150, 0 and 350.
        /// </summary>
        private static Dictionary<Type, BossConfiguration> _sBossesConfigurations;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once, the first time the class is touched, before either getter reads the tables.
        /// Collection initializers call Add, so a duplicated key throws ArgumentException here.
        /// That holds for skin and attack keys in the nested dictionaries too. The failure then
        /// surfaces as TypeInitializationException on this and every later access to the class for
        /// the rest of the run, not just on the lookup of the duplicated type.
        /// </summary>
        static CharactersConfigurations()
        {
            // The MainCharacter cap of 300 drops to 150 when poisoned or when fishing, and to 100
            // for the poisoned fishing value. It ramps from StartingWalkVelocity 0 with 0.05 s to
            // accelerate and 0.05 s to decelerate. Every enemy uses AggressiveActivationRange 550.
            // Deactivation is 650, or 750 for SeaHorseEnemy, RangedShieldedEnemy and
            // JellyfishEnemy, so it always sits 100 or 200 above activation. Nine of the eleven
            // enemies move at NormalSpeedMovement 60. PiranhaEnemy alone deals Damage 2, and
            // JellyfishEnemy deals 0.
            _sCharactersConfigurations = new Dictionary<Type, CharacterConfiguration>
            {
                { typeof(MainCharacter), new MainCharacterConfiguration
                    {
                        StartingLife = 4,
                        StartingWalkVelocity = 0,
                        MaximumVelocity = 300,
                        PoisonedMaximumVelocity = 150,
                        MaximumVelocityWhenFishing = 150,
                        PoisonedVelocityWhenFishing = 100,
                        AccelerationTime = 0.05f,
                        DeccelerationTime = 0.05f,
                        InvulnerabilityTime = 1.5f,
                        LevelFinishedAnimationTime = 4f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0
                        },
                        FishingRodConfigurations = new Dictionary<FishingRodSkins, FishingRodConfiguration>
                        {
                            {
                                FishingRodSkins.Default, new FishingRodConfiguration
                                    {
                                        Damage = 1,
                                        Effects = new BaseFishingRodEffectConfiguration[]
                                        {
                                            new ShockwaveEffectConfiguration
                                            {
                                                // Default is the only one of the four skins whose
                                                // shockwave has SlashDistance 0; Stunner, Poisoner
                                                // and BetterShockwave all use 60. Every skin deals
                                                // Damage 1, so skins differ only in their effect
                                                // lists. Each Effects array is typed as the
                                                // BaseFishingRodEffectConfiguration base and mixes
                                                // subclasses, so code reading it has to check each
                                                // element's concrete type.
                                                SlashDistance = 0
                                            }
                                        }
                                    }
                            },
                            {
                                FishingRodSkins.Stunner, new FishingRodConfiguration
                                    {
                                        Damage = 1,
                                        Effects = new BaseFishingRodEffectConfiguration[]
                                        {
                                            new StunEffectConfiguration
                                            {
                                                // Stunner lists its StunEffectConfiguration before
                                                // its shockwave, and the array keeps that order, so
                                                // anything iterating Effects meets the stun first.
                                                // Stunner and Poisoner are the only skins with two
                                                // effects.
                                                Duration = 3
                                            },
                                            new ShockwaveEffectConfiguration
                                            {
                                                SlashDistance = 60
                                            }
                                        }
                                    }
                            },
                            {
                                FishingRodSkins.Poisoner, new FishingRodConfiguration
                                    {
                                        Damage = 1,
                                        Effects = new BaseFishingRodEffectConfiguration[]
                                        {
                                            new PoisonEffectConfiguration
                                            {
                                                // Poisoner mirrors Stunner, with a
                                                // PoisonEffectConfiguration of Duration 3 in place
                                                // of the stun and the same 60 shockwave after it.
                                                // This Duration is a separate value from
                                                // JellyfishEnemy's PoisonDuration of 4.
                                                Duration = 3
                                            },
                                            new ShockwaveEffectConfiguration
                                            {
                                                SlashDistance = 60
                                            }
                                        }
                                    }
                            },
                            {
                                FishingRodSkins.BetterShockwave, new FishingRodConfiguration
                                    {
                                        Damage = 1,
                                        Effects = new BaseFishingRodEffectConfiguration[]
                                        {
                                            new ShockwaveEffectConfiguration
                                            {
                                                // BetterShockwave keeps only the shockwave, at the
                                                // 60 used by the other non-default skins. The
                                                // HookConfiguration that follows reaches
                                                // HookDistance 450 in HookTravelTime 0.4, an average
                                                // of 1125 units per second. Its StunningTime of 1 is
                                                // longer than any knockback stun in this table,
                                                // which reaches at most 0.4.
                                                SlashDistance = 60
                                            },
                                        }
                                    }
                            }
                        },
                        HookConfiguration = new HookConfiguration
                        {
                            HookDistance = 450,
                            HookTravelTime = 0.4f,
                            StunningTime = 1
                        }
                    }
                },
                { typeof(SimpleFishEnemy), new EnemyConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        AttackDuration = 0.6f,
                        AttackRange = 130,
                        Damage = 1,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.4f
                        }
                    }
                },
                { typeof(PufferfishEnemy), new PufferfishEnemyConfiguration
                    {
                        NormalSpeedMovement = 60,
                        InflatedSpeedMovement = 100,
                        AggressiveSpeedMovement = 160,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        InflatingRange = 250,
                        EmptyingRange = 450,
                        AttackRange = 110,
                        Damage = 1,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.4f
                        }
                    }
                },
                { typeof(SeaHorseEnemy), new RangedEnemyConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 750,
                        AttackDuration = 1f,
                        AttackRange = 550,
                        Damage = 1,
                        ShotVelocity = 400,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                },
                { typeof(BigSlimeEnemy), new SlimeConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        PreAttackDuration = 0.5f,
                        AttackDuration = 0.5f,
                        AttackRange = 400,
                        DamageRange = 110,
                        Damage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        DistanceBetweenCopiesInDegrees = 45,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                { typeof(MediumSlimeEnemy), new SlimeConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        PreAttackDuration = 0.5f,
                        AttackDuration = 0.5f,
                        AttackRange = 250,
                        DamageRange = 70,
                        Damage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        DistanceBetweenCopiesInDegrees = 45,
                        PatrolOffsetDistance = 200,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                { typeof(SmallSlimeEnemy), new SlimeConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        PreAttackDuration = 0.5f,
                        AttackDuration = 0.5f,
                        AttackRange = 150,
                        DamageRange = 40,
                        Damage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        DistanceBetweenCopiesInDegrees = 45,
                        PatrolOffsetDistance = 100,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                { typeof(RangedShieldedEnemy), new RangedShieldedConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 750,
                        ShieldActivationRange = 300,
                        ShieldDeactivationRange = 450,
                        AttackDuration = 0.8f,
                        AttackRange = 550,
                        Damage = 1,
                        ShotVelocity = 400,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                },
                { typeof(ZombieFishEnemy), new EnemyConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        AttackDuration = 0.6f,
                        AttackRange = 200,
                        Damage = 1,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                },
                { typeof(PiranhaEnemy), new EnemyConfiguration
                    {
                        NormalSpeedMovement = 60,
                        AggressiveSpeedMovement = 180,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        AttackDuration = 0.6f,
                        AttackRange = 130,
                        Damage = 2,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                { typeof(SpikerPufferfishEnemy), new SpikerPufferfishEnemyConfiguration
                    {
                        NormalSpeedMovement = 160,
                        InflatedSpeedMovement = 100,
                        AggressiveSpeedMovement = 160,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 650,
                        InflatingRange = 250,
                        EmptyingRange = 450,
                        AttackRange = 110,
                        Damage = 1,
                        SpikeVelocity = 700,
                        SpikeDamage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                { typeof(JellyfishEnemy), new JellyfishConfiguration
                    {
                        NormalSpeedMovement = 250,
                        AggressiveSpeedMovement = 250,
                        FleeSpeedMovement = 400,
                        PoisonDuration = 4f,
                        PoisonRadius = 320,
                        AggressiveActivationRange = 550,
                        AggressiveDeactivationRange = 750,
                        FleeDistance = 1000,
                        AttackDuration = 1f,
                        AttackRange = 330,
                        Damage = 0,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                }
            };

            // BlowfishBoss caps consecutive charge and melee attacks at 3 each. Its charge covers
            // up to MaxRange 800 at ChargeSpeedMovement 700, about 1.14 s, and 0.7 of that range
            // is 560 units. Its ranged shot crosses Range 900 at 700, about 1.29 s. Melee shakes
            // 12 times in 0.4 s and the area attack 25 times in 0.8 s, about 30 and 31 per second.
            // ShamanBoss's PlacesInRadians are 35°, 140°, 215° and 319°. Its
            // ChanceToMoveNQuadrants values sum to 1, and its four multiplication phases total 0.5
            // + 1 + 1 + 0.5 = 3 s.
            _sBossesConfigurations = new Dictionary<Type, BossConfiguration>
            {
                {
                    typeof(BlowfishBoss),
                    new BlowfishBossConfiguration
                    {
                        Life = 30,
                        AggressiveSpeedMovement = 100f,
                        KnockbackDistanceToOverride = 300f,
                        WeaponColliderZFullSize = 150,
                        WeaponColliderZCenterOffset = 0,
                        MaximumNumberOfConsecutiveChargeAttacks = 3,
                        MaximumNumberOfConsecutiveMeleeAttacks = 3,
                        CameraFocusOffset = new Vector3(0, 0, 150),
                        AttackConfigurations = new Dictionary<object, AttackConfiguration>
                        {
                            {
                                BlowfishBossAttackType.Melee,
                                new BlowfishBossConfiguration.MeleeAttackConfiguration
                                {
                                    RangeX = 400,
                                    RangeZ = 100,
                                    MeleeTargetOffsetX = 300,
                                    Damage = 1,
                                    PreAttackDelay = 0f,
                                    PosAttackDelay = 1f,
                                    MinimumCameraShakeMovement = 7,
                                    MaximumCameraShakeMovement = 15,
                                    NumberOfShakes = 12,
                                    ShakeDuration = 0.4f
                                }
                            },
                            {
                                BlowfishBossAttackType.Area,
                                new BlowfishBossConfiguration.AreaAttackConfiguration
                                {
                                    JumpTime = 0.5f,
                                    WeaponOffset = 132f,
                                    Chance = 0.2f,
                                    MinimumCameraShakeMovement = 10,
                                    MaximumCameraShakeMovement = 30,
                                    NumberOfShakes = 25,
                                    ShakeDuration = 0.8f,
                                    Damage = 1,
                                    PreAttackDelay = 0f,
                                    PosAttackDelay = 1f
                                }
                            },
                            {
                                BlowfishBossAttackType.Charge,
                                new BlowfishBossConfiguration.ChargedAttackConfiguration
                                {
                                    MinRange = 0,
                                    MaxRange = 800,
                                    ChargeSpeedMovement = 700,
                                    PercentualDistanceToPlayFinalAnimation = 0.7f,
                                    Damage = 1,
                                    PreAttackDelay = 0f,
                                    PosAttackDelay = 2f
                                }
                            },
                            {
                                BlowfishBossAttackType.Ranged,
                                new BlowfishBossConfiguration.RangedAttackConfiguration
                                {
                                    Range = 900f,
                                    ProjectileVelocity = 700f,
                                    Damage = 1,
                                    PreAttackDelay = 0f,
                                    PosAttackDelay = 1f
                                }
                            }
                        }
                    }
                },

                {
                    typeof(ShamanBoss),
                    new ShamanBossConfiguration
                    {
                        PlacesInRadians = new float[] { 0.6108652f, 2.443461f, 3.7524579f, 5.5676003f },
                        Radius = 900f,
                        Life = 30,
                        TimeToTravelAQuadrant = 2f,
                        ChanceToChangeClockMovementWay = 0.25f,
                        ChanceToMoveNQuadrants = new Dictionary<int, float>
                        {
                            { 1, 0.5f },
                            { 2, 0.25f },
                            { 3, 0.15f },
                            { 4, 0.1f }
                        },
                        CameraFocusOffset = new Vector3(0, 0, 0),

                        RangedAttackChance = 0.5f,
                        AreaAttackChance = 0.4f,
                        MultiplicationChance = 0.4f,

                        TimeToClimbInMultiplication = 0.5f,
                        TimeToGoToCenterInMultiplication = 1,
                        TimeToGoToClockPositionInMultiplication = 1,
                        TimeToDescendInMultiplication = 0.5f,
                        MultiplicationYPosition = 250,
                        MultiplicationPreDelay = 0,
                        MultiplicationPosDelay = 0,

                        MinAttacksBeforeMultiply = 2,
                        MaxAttacksBeforeMultiply = 4,

                        AttackConfigurations = new Dictionary<object, AttackConfiguration>
                        {
                            {
                                ShamanBossAttackType.Ranged,
                                new ShamanBossConfiguration.RangedAttackConfiguration
                                {
                                    Damage = 1,
                                    ProjectileVelocity = 700f,
                                    MaximumNumberOfProjectilesToShotPerNumberOfBosses = new Dictionary<int, int>
                                    {
                                        { 1, 3 },
                                        { 2, 2 },
                                        { 3, 1 },
                                        { 4, 1 }
                                    },
                                    PreAttackDelay = 3,
                                    PosAttackDelay = 0
                                }
                            },
                            {
                                ShamanBossAttackType.AreaRanged,
                                new ShamanBossConfiguration.AreaRangedAttackConfiguration
                                {
                                    Damage = 1,
                                    PursuitVelocity = 150,
                                    PreAttackDelay = 3,
                                    PosAttackDelay = 0
                                }
                            }
                        }
                    }
                },

                {
                    typeof(CydevexBoss),
                    new CydevexBossConfiguration
                    {
                        Life = 30,
                        CameraFocusOffset = new Vector3(0, 0, 350),
                        FlyingYPosition = 300,
                        GroundYPosition = 1,
                        HitZOffset = 300,
                        FinalAnimationFinalZPosition = 8570,
                        FinalAnimationExitTime = 4.8f,

                        AttackChances = new Dictionary<CydevexBossAttackType, int>
                        {
                            { CydevexBossAttackType.DeathRay, 2 },
                            { CydevexBossAttackType.ExplosiveOrbs, 2 },
                            { CydevexBossAttackType.PingPong, 2 },
                            { CydevexBossAttackType.TrapManagement, 2 }
                        },

                        AttackConfigurations = new Dictionary<object, AttackConfiguration>
                        {
                            {
                                CydevexBossAttackType.ExplosiveOrbs,
                                new CydevexBossConfiguration.ExplosiveOrbAttack
                                {
                                    NumberOfOrbs = 5,
                                    BarrelRadius = 150,
                                    TimeToGoToClockPosition = 2f,
                                    TimeToShootAfterFormation = 1f,
                                    TimeToShootAfterShot = .7f,
                                    TimeToRotateAQuadrant = 0.5f,
                                    ProjectileVelocity = 650f,
                                    ExplosionRadius = 200,
                                    Damage = 1,
                                    PreAttackDelay = 0,
                                    PosAttackDelay = 2f
                                }
                            },
                            {
                                CydevexBossAttackType.TrapManagement,
                                new CydevexBossConfiguration.TrapManagementAttack
                                {
                                    PreAttackDelay = 0,
                                    PosAttackDelay = 2f
                                }
                            },
                            {
                                CydevexBossAttackType.PingPong,
                                new CydevexBossConfiguration.PingPongAttack
                                {
                                    MaximumDistanceToFail = 100,
                                    MaximumDistanceToReflect = 270,
                                    StartingChanceToReflect = 1,
                                    MinimumChanceToReflect = 0,
                                    DecayChanceToReflect = 0.1f,
                                    ProjectileVelocity = 700,
                                    PercentageTimeToFall = .27f,
                                    PercentageTimeToRise = .87f,
                                    Damage = 1,
                                    PreAttackDelay = 0,
                                    PosAttackDelay = 2f,
                                    ScaleDownFactor = 0.9f
                                }
                            },
                            {
                                CydevexBossAttackType.DeathRay,
                                new CydevexBossConfiguration.DeathRayAttack
                                {
                                    InitialOrbScale = 0,
                                    FinalOrbScale = 3f,
                                    OrbScaleTime = 2f,
                                    RayVelocityScalePerSecond = 40f,
                                    HideAnimationTime = .35f,
                                    MinimumZDistance = 0,
                                    MaximumZDistance = 450,
                                    ZEscapeVelocity = 400f,
                                    XMaximumDifferenceToBeginAttack = 25,
                                    XInitialPursueVelocity = 250,
                                    XChargingPursueVelocity = 150,
                                    XAttackingPursueVelocity = 150,
                                    ReturnVelocity = 200,
                                    ChargingTime = 2f,
                                    AttackingTime = 3f,
                                    Damage = 1,
                                    PreAttackDelay = 0,
                                    PosAttackDelay = 2f
                                }
                            }
                        }
                    }
                }
            };
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Looks up the entry for the given type and casts it to T. The cast is checked at run
        /// time, so T may be the stored class or any base of it. For example,
        /// GetCharacterConfiguration&lt;SlimeConfiguration&gt;(typeof(MediumSlimeEnemy)) returns
        /// the entry with AttackRange 250, DamageRange 70 and PatrolOffsetDistance 200. Across the
        /// slime sizes, AttackRange steps 400, 250, 150 and DamageRange 110, 70, 40, and
        /// BigSlimeEnemy leaves PatrolOffsetDistance unset.
        /// </summary>
        public static T GetCharacterConfiguration<T>(Type enemy) where T : CharacterConfiguration
        {
            // A null type throws ArgumentNullException from the indexer, a type with no entry
            // throws KeyNotFoundException, and a T the stored object is not throws
            // InvalidCastException; no fallback is returned. PufferfishEnemy and
            // SpikerPufferfishEnemy are stored under different configuration classes, so each
            // lookup needs its own T. SpikerPufferfishEnemy moves at 160 both normally and
            // aggressively, while PufferfishEnemy uses 60 and 160.
            return (T)_sCharactersConfigurations[enemy];
        }

        /// <summary>
        /// Performs the same lookup and cast over the boss table. For example,
        /// GetBossConfiguration&lt;CydevexBossConfiguration&gt;(typeof(CydevexBoss)) returns the
        /// entry whose AttackChances give each of the four attack types 2 out of a total of 8, with
        /// FlyingYPosition 300 and GroundYPosition 1. The ShamanBoss projectile table maps 1 to 4
        /// bosses to 3, 2, 1 and 1.
        /// </summary>
        public static T GetBossConfiguration<T>(Type boss) where T : BossConfiguration
        {
            // Failures match the character getter: a missing or null type throws from the indexer,
            // and a mismatched T throws InvalidCastException. In the Cydevex death ray entry, the
            // orb scale goes from 0 to 3 over 2 s, 1.5 per second, and ChargingTime 2 plus
            // AttackingTime 3 make 5 s.
            return (T)_sBossesConfigurations[boss];
        }

        #endregion

    }
}
