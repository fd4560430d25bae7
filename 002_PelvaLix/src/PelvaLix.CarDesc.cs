/*
 * Holds a serializable vehicle setup as nested groups of public fields: weight, gearbox,
 * transmission, engine, brakes, four tyres, four suspensions and aero. Field initializers create
 * every group object before the constructor body runs, and the constructor then calls Reset to
 * fill them with one fixed default car. CopyFrom overwrites this instance's values with those of
 * another CarDesc. It keeps this instance's group objects but gives it fresh arrays and fresh
 * sample objects, so the two descriptions share no mutable data afterwards. The class only stores
 * and copies values; it does no validation or derived calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace PelvaLix
{
    /// <summary>
    /// Marked Serializable so Unity can serialize its public fields, including the nested group
    /// objects. Every group field is created inline, so none is null after construction unless it
    /// is reassigned from outside.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CarDesc
    {

		/// <summary>
		/// Mass and centre-of-mass placement for the car, with placement given as percentages plus
		/// two flags that sit beside the front and right percentages.
		/// </summary>
		[Serializable]
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		public class Weight
		{
			public float mass;

			/// <summary>
			/// Reset sets this flag to true and frontPercent to 60; the two fields are independent,
			/// and nothing in this class reads one to decide the other.
			/// </summary>
			public bool calcFrontCenterMassFromWheels;
			public float frontPercent;
			public bool calcRightCenterMassFromWheels;
			public float rightPercent;
			public float upPercent;
			/// <summary>
			/// Bounds is a value type, so CopyFrom's plain assignment gives this instance its own
			/// copy rather than a shared reference.
			/// </summary>
			public Bounds bounds;
		}

        public Weight weight = new Weight();
		
        /// <summary>
        /// Gear ratios and shift thresholds. Forward ratios live in an array whose length sets the
        /// number of forward gears, while the reverse ratio is a separate scalar.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class GearBox
        {
            public float finalDrive;
            public float gearR;
            /// <summary>
            /// Must be non-null before CopyFrom reads it, since CopyFrom takes its Length without a
            /// check. Reset always assigns a five-element array.
            /// </summary>
            public float [] gears;

            /// <summary>
            /// The defaults put the up-shift threshold (3800) above the down-shift threshold
            /// (2300), which leaves a 1500 gap between them.
            /// </summary>
            public float gearUpRPM;
            public float gearDownRPM;
            public float gearShiftingDelay;

            /// <summary>
            /// Reset gives this field 2200 and the paired Up field 2900, so the Down value is the
            /// lower of the two.
            /// </summary>
            public float standingStartRPMDown;
            public float standingStartRPMUp;
        }


        public GearBox gearBox = new GearBox();




        /// <summary>
        /// One point of a clutch remapping curve, pairing a pedal input value with the value it
        /// maps to. Transmission keeps these points in an array.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class ClutchMapCurveSample
        {
            public float clutchPedal;
            public float clutchPedalRemap;
        }


        /// <summary>
        /// Drive layout, shift mode, differential and loss coefficients, clutch torque limit and
        /// the clutch remapping curve.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Transmission
        {
            public GearType gearType;
            public GearShiftType gearShiftType;
            public float diffLockCoef;
            public float diffLossCoef;
            public float transmissionLossCoef;
            public float clutchMaxTorque;

            /// <summary>
            /// Reset sets this to an empty array rather than null, and CopyFrom relies on it being
            /// non-null. Each element must also be non-null, because CopyFrom reads its fields one
            /// by one.
            /// </summary>
            public ClutchMapCurveSample[] clutchMapCurveSamples;
        }

        public Transmission transmission = new Transmission();



        /// <summary>
        /// One point of an engine torque curve, pairing a torque value with the rpm at which it
        /// applies.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class TorqueCurveSample
        {
            public float torque;
            public float rpm;
        }
        
      


        /// <summary>
        /// Engine torque, rpm limits, inertia and forced-induction settings. The peak torque and
        /// its rpm are stored as scalars next to the sample curve.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Engine
        {

            public float maxTorque;
            public float maxTorqueRPM;
            public float brakeTorqueRatio;

            public float inertiaRatio;

            /// <summary>
            /// Reset leaves this empty, so after a reset only the maxTorque and maxTorqueRPM
            /// scalars carry torque data. CopyFrom needs this array and each of its elements to be
            /// non-null.
            /// </summary>
            public TorqueCurveSample [] torqueCurveSamples;

			/// <summary>
			/// Defaults are revLimiter 8000, cutRPM 300 and idleRPM 1000.
			/// </summary>
			public float revLimiter;
            public float cutRPM;
            public float idleRPM;

            public bool turboCharged;
            public float turboPressure;
            public bool useTC;
        }
        public Engine engine = new Engine();

        /// <summary>
        /// Total brake torque and the front share as a percentage. Reset gives 2000 and 60, with
        /// ABS on.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Brakes
        {
            public float maxTorque;
            public float frontPercent;

            public bool useABS;
        }

        public Brakes brakes = new Brakes();
        

        /// <summary>
        /// One class shared by all four tyre positions. Its fields are all value types, so the
        /// field-by-field copies in CopyFrom fully separate the instances.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Tyre
        {
            public TyreType tyreType;
            public float width;
            public float profile;
            public float pressure;
            public float discDiam;
            public float mass;

            public float frictionMultiplier;
        }

        /// <summary>
        /// Four tyre slots exist whatever the drive layout. Reset gives all four identical values,
        /// and CopyFrom copies each slot from the matching slot of the source.
        /// </summary>
        public Tyre frontTyre = new Tyre();
        public Tyre rearTyre = new Tyre();
        public Tyre rear1Tyre = new Tyre();
        public Tyre rear2Tyre = new Tyre();

        /// <summary>
        /// Spring, damper and wheel alignment settings shared by every axle. Damping is split into
        /// slow and fast bump and rebound values alongside a single absorbCoef.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Suspension
        {
            public float stabilizer;
            public SuspensionType suspType;
            public float springLength;
            public float stiffness;
            public float absorbCoef;
            public float slowBump;
            public float fastBump;
            public float slowRebound;
            public float fastRebound;
            public float toeIn;
            public float camber;
        }

        /// <summary>
        /// Adds three steering geometry fields to Suspension. Only frontSuspension has this type,
        /// so these fields exist only on the front axle.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class SteerSuspension : Suspension
        {
            public float caster;
            public float ackerman;
            public float frontLock;
        }


        /// <summary>
        /// The static type is SteerSuspension here, so Reset and CopyFrom can reach caster,
        /// ackerman and frontLock; the three rear slots are plain Suspension and have no such
        /// fields.
        /// </summary>
        public SteerSuspension frontSuspension = new SteerSuspension();
        public Suspension rearSuspension = new Suspension();
        public Suspension rear1Suspension = new Suspension();
        public Suspension rear2Suspension = new Suspension();

        /// <summary>
        /// Drag and frontal-area values plus separate front and rear downforce values. Reset gives
        /// cx 0.35, sx 2.2 and 10 for each downforce.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Aero
        {
            public float cx;
            public float sx;
            public float frontDownforce;
            public float rearDownforce;
        }

        public Aero aero = new Aero();

        /// <summary>
        /// The field initializers have already run by the time this body executes, so Reset writes
        /// into existing group objects instead of dereferencing nulls.
        /// </summary>
        public CarDesc()
        {
            Reset();
        }

        /// <summary>
        /// Overwrites every field with fixed defaults. It keeps the existing group objects but
        /// assigns new arrays, so arrays handed out earlier are no longer attached to this
        /// description. All four tyre slots and all four suspension slots end up with the same
        /// values, apart from the steering-only fields on the front suspension.
        /// </summary>
        public void Reset()
        {
			weight.mass = 1100;
			weight.frontPercent = 60;
			weight.calcFrontCenterMassFromWheels = true;
			weight.rightPercent = 50;
			weight.calcRightCenterMassFromWheels = true;
			weight.upPercent = 25;
			// This gives a box centred at the origin with a size of one on each axis.
			weight.bounds = new Bounds(Vector3.zero, Vector3.one);

            gearBox.finalDrive = 3.9f;
            gearBox.gearR = 3.5f;
            // Five forward ratios in descending order, from 3.63 down to 0.78. Replacing this
            // array changes the gear count, and CopyFrom follows whatever length is present.
            gearBox.gears = new float [] { 3.63f, 1.95f, 1.36f, 0.94f, 0.78f };

            gearBox.gearUpRPM = 3800;
            gearBox.gearDownRPM = 2300;
            gearBox.gearShiftingDelay = 0.25f;

            gearBox.standingStartRPMDown = 2200;
            gearBox.standingStartRPMUp = 2900;


            transmission.gearType = GearType.GEAR_FWD;
            transmission.gearShiftType = GearShiftType.Auto;
            transmission.diffLockCoef = 10;
            transmission.diffLossCoef = 0;
            transmission.transmissionLossCoef = 0.1f;
            transmission.clutchMaxTorque = 500;
            // An empty array is used instead of null so that CopyFrom's Length read and loop work
            // straight after a reset and simply copy nothing.
            transmission.clutchMapCurveSamples = new ClutchMapCurveSample[0];

            engine.maxTorque = 120;
            engine.maxTorqueRPM = 3400;
            engine.brakeTorqueRatio = 0.07f;
            engine.inertiaRatio = 1;

            // Also left empty rather than null, for the same reason as the clutch curve array.
            engine.torqueCurveSamples = new TorqueCurveSample [0];


            engine.revLimiter = 8000;
            engine.cutRPM = 300;
            engine.idleRPM = 1000;
            engine.turboCharged = false;
            engine.turboPressure = 0;
            engine.useTC = false;

            brakes.maxTorque = 2000;
            brakes.frontPercent = 60;

            brakes.useABS = true;

            frontTyre.tyreType = TyreType.Sport;
            frontTyre.width = 225;
            frontTyre.profile = 60;
            frontTyre.pressure = 200000;
            frontTyre.discDiam = 16;
            // Tyre mass defaults to 0 on every slot.
            frontTyre.mass = 0;
            frontTyre.frictionMultiplier = 1;

            rearTyre.tyreType = TyreType.Sport;
            rearTyre.width = 225;
            rearTyre.profile = 60;
            rearTyre.pressure = 200000;
            rearTyre.discDiam = 16;
            rearTyre.mass = 0;
            rearTyre.frictionMultiplier = 1;

            rear1Tyre.tyreType = TyreType.Sport;
            rear1Tyre.width = 225;
            rear1Tyre.profile = 60;
            rear1Tyre.pressure = 200000;
            rear1Tyre.discDiam = 16;
            rear1Tyre.mass = 0;
            rear1Tyre.frictionMultiplier = 1;

            rear2Tyre.tyreType = TyreType.Sport;
            rear2Tyre.width = 225;
            rear2Tyre.profile = 60;
            rear2Tyre.pressure = 200000;
            rear2Tyre.discDiam = 16;
            rear2Tyre.mass = 0;
            rear2Tyre.frictionMultiplier = 1;

            frontSuspension.stabilizer = 10000;
            // Every suspension slot is reset to the same Mcferson type and the same spring and
            // damper numbers. The axles differ only after later edits or a CopyFrom.
            frontSuspension.suspType = SuspensionType.Mcferson;
            frontSuspension.springLength = 0.150f;
            frontSuspension.stiffness = 45000;
            frontSuspension.absorbCoef = 4000;
            frontSuspension.slowBump = 4000;
            frontSuspension.fastBump = 2000;
            frontSuspension.slowRebound = 5000;
            frontSuspension.fastRebound = 4000;
            frontSuspension.toeIn = 0;
            frontSuspension.camber = 0;
            // Only the front axle gets steering defaults: caster 4, ackerman 0 and frontLock 30.
            frontSuspension.caster = 4;
            frontSuspension.ackerman = 0;
            frontSuspension.frontLock = 30;

            rearSuspension.stabilizer = 10000;
            rearSuspension.suspType = SuspensionType.Mcferson;
            rearSuspension.springLength = 0.150f;
            rearSuspension.stiffness = 45000;
            rearSuspension.absorbCoef = 4000;
            rearSuspension.slowBump = 4000;
            rearSuspension.fastBump = 2000;
            rearSuspension.slowRebound = 5000;
            rearSuspension.fastRebound = 4000;
            rearSuspension.toeIn = 0;
            rearSuspension.camber = 0;

            rear1Suspension.stabilizer = 10000;
            rear1Suspension.suspType = SuspensionType.Mcferson;
            rear1Suspension.springLength = 0.150f;
            rear1Suspension.stiffness = 45000;
            rear1Suspension.absorbCoef = 4000;
            rear1Suspension.slowBump = 4000;
            rear1Suspension.fastBump = 2000;
            rear1Suspension.slowRebound = 5000;
            rear1Suspension.fastRebound = 4000;
            rear1Suspension.toeIn = 0;
            rear1Suspension.camber = 0;

            rear2Suspension.stabilizer = 10000;
            rear2Suspension.suspType = SuspensionType.Mcferson;
            rear2Suspension.springLength = 0.150f;
            rear2Suspension.stiffness = 45000;
            rear2Suspension.absorbCoef = 4000;
            rear2Suspension.slowBump = 4000;
            rear2Suspension.fastBump = 2000;
            rear2Suspension.slowRebound = 5000;
            rear2Suspension.fastRebound = 4000;
            rear2Suspension.toeIn = 0;
            rear2Suspension.camber = 0;

			aero.cx = 0.35f;
			aero.sx = 2.2f;
			aero.frontDownforce = 10;
			aero.rearDownforce = 10;
		}
        
        /// <summary>
        /// Copies every value from another description into this one. The group objects already
        /// held by this instance are kept, so anyone holding a reference to this.weight or
        /// this.engine sees the new values. The three arrays are replaced with new arrays of the
        /// source's length. The source and its gears, clutch curve and torque curve arrays must be
        /// non-null, or a NullReferenceException is thrown partway through, leaving some groups
        /// already overwritten.
        /// </summary>
        public void CopyFrom(CarDesc from)
        {
			weight.mass = from.weight.mass;
			weight.frontPercent = from.weight.frontPercent;
			weight.calcFrontCenterMassFromWheels = from.weight.calcFrontCenterMassFromWheels;
			weight.rightPercent = from.weight.rightPercent;
			weight.calcRightCenterMassFromWheels = from.weight.calcRightCenterMassFromWheels;
			weight.upPercent = from.weight.upPercent;
			weight.bounds = from.weight.bounds;

            gearBox.finalDrive = from.gearBox.finalDrive;
            gearBox.gearR = from.gearBox.gearR;
            // The array is allocated at the source's length, so a source with six ratios leaves
            // this instance with six even if it had five before. CopyTo then fills it element by
            // element.
            gearBox.gears = new float[from.gearBox.gears.Length];
            from.gearBox.gears.CopyTo(gearBox.gears, 0);

            gearBox.gearUpRPM = from.gearBox.gearUpRPM;
            gearBox.gearDownRPM = from.gearBox.gearDownRPM;
            gearBox.gearShiftingDelay = from.gearBox.gearShiftingDelay;

            gearBox.standingStartRPMDown = from.gearBox.standingStartRPMDown;
            gearBox.standingStartRPMUp = from.gearBox.standingStartRPMUp;

            transmission.gearType = from.transmission.gearType;
            transmission.gearShiftType = from.transmission.gearShiftType;
            transmission.diffLockCoef = from.transmission.diffLockCoef;
            transmission.diffLossCoef = from.transmission.diffLossCoef;
            transmission.transmissionLossCoef = from.transmission.transmissionLossCoef;
            transmission.clutchMaxTorque = from.transmission.clutchMaxTorque;
            // A new sample object is created for each element instead of copying the references,
            // so later edits to a point in either description don't show up in the other.
            transmission.clutchMapCurveSamples = new ClutchMapCurveSample[from.transmission.clutchMapCurveSamples.Length];
            for (int i = 0; i < from.transmission.clutchMapCurveSamples.Length; ++i)
            {
                transmission.clutchMapCurveSamples[i] = new ClutchMapCurveSample();
                transmission.clutchMapCurveSamples[i].clutchPedal = from.transmission.clutchMapCurveSamples[i].clutchPedal;
                transmission.clutchMapCurveSamples[i].clutchPedalRemap = from.transmission.clutchMapCurveSamples[i].clutchPedalRemap;
            }

            engine.maxTorque = from.engine.maxTorque;
            engine.maxTorqueRPM = from.engine.maxTorqueRPM;
            engine.brakeTorqueRatio = from.engine.brakeTorqueRatio;
            engine.inertiaRatio = from.engine.inertiaRatio;

            // Same per-element copy as the clutch curve. A source with 0 samples gives an empty
            // array, not null.
            engine.torqueCurveSamples = new TorqueCurveSample [from.engine.torqueCurveSamples.Length];
            for (int i = 0; i < from.engine.torqueCurveSamples.Length; ++i)
            {
                engine.torqueCurveSamples[i] = new TorqueCurveSample();
                engine.torqueCurveSamples[i].torque = from.engine.torqueCurveSamples[i].torque;
                engine.torqueCurveSamples[i].rpm = from.engine.torqueCurveSamples[i].rpm;
            }

            engine.revLimiter = from.engine.revLimiter;
            engine.cutRPM = from.engine.cutRPM;
            engine.idleRPM = from.engine.idleRPM;
            engine.turboCharged = from.engine.turboCharged;
            engine.turboPressure = from.engine.turboPressure;
            engine.useTC = from.engine.useTC;

            brakes.maxTorque = from.brakes.maxTorque;
            brakes.frontPercent = from.brakes.frontPercent;

            brakes.useABS = from.brakes.useABS;

            frontTyre.tyreType = from.frontTyre.tyreType;
            frontTyre.width = from.frontTyre.width;
            frontTyre.profile = from.frontTyre.profile;
            frontTyre.pressure = from.frontTyre.pressure;
            frontTyre.discDiam = from.frontTyre.discDiam;
            frontTyre.mass = from.frontTyre.mass;
            frontTyre.frictionMultiplier = from.frontTyre.frictionMultiplier;

            rearTyre.tyreType = from.rearTyre.tyreType;
            rearTyre.width = from.rearTyre.width;
            rearTyre.profile = from.rearTyre.profile;
            rearTyre.pressure = from.rearTyre.pressure;
            rearTyre.discDiam = from.rearTyre.discDiam;
            rearTyre.mass = from.rearTyre.mass;
            rearTyre.frictionMultiplier = from.rearTyre.frictionMultiplier;

            rear1Tyre.tyreType = from.rear1Tyre.tyreType;
            rear1Tyre.width = from.rear1Tyre.width;
            rear1Tyre.profile = from.rear1Tyre.profile;
            rear1Tyre.pressure = from.rear1Tyre.pressure;
            rear1Tyre.discDiam = from.rear1Tyre.discDiam;
            rear1Tyre.mass = from.rear1Tyre.mass;
            rear1Tyre.frictionMultiplier = from.rear1Tyre.frictionMultiplier;

            rear2Tyre.tyreType = from.rear2Tyre.tyreType;
            rear2Tyre.width = from.rear2Tyre.width;
            rear2Tyre.profile = from.rear2Tyre.profile;
            rear2Tyre.pressure = from.rear2Tyre.pressure;
            rear2Tyre.discDiam = from.rear2Tyre.discDiam;
            rear2Tyre.mass = from.rear2Tyre.mass;
            rear2Tyre.frictionMultiplier = from.rear2Tyre.frictionMultiplier;

            // The front axle copies the same eleven base fields as the rear axles plus the three
            // steering fields, which only exist because both front fields are typed
            // SteerSuspension.
            frontSuspension.stabilizer = from.frontSuspension.stabilizer;
            frontSuspension.suspType = from.frontSuspension.suspType;
            frontSuspension.springLength = from.frontSuspension.springLength;
            frontSuspension.stiffness = from.frontSuspension.stiffness;
            frontSuspension.absorbCoef = from.frontSuspension.absorbCoef;
            frontSuspension.slowBump = from.frontSuspension.slowBump;
            frontSuspension.fastBump = from.frontSuspension.fastBump;
            frontSuspension.slowRebound = from.frontSuspension.slowRebound;
            frontSuspension.fastRebound = from.frontSuspension.fastRebound;
            frontSuspension.toeIn = from.frontSuspension.toeIn;
            frontSuspension.camber = from.frontSuspension.camber;
            frontSuspension.caster = from.frontSuspension.caster;
            frontSuspension.ackerman = from.frontSuspension.ackerman;
            frontSuspension.frontLock = from.frontSuspension.frontLock;

            // The rear slots copy only the base Suspension fields; each copies from the matching
            // slot of the source.
            rearSuspension.stabilizer = from.rearSuspension.stabilizer;
            rearSuspension.suspType = from.rearSuspension.suspType;
            rearSuspension.springLength = from.rearSuspension.springLength;
            rearSuspension.stiffness = from.rearSuspension.stiffness;
            rearSuspension.absorbCoef = from.rearSuspension.absorbCoef;
            rearSuspension.slowBump = from.rearSuspension.slowBump;
            rearSuspension.fastBump = from.rearSuspension.fastBump;
            rearSuspension.slowRebound = from.rearSuspension.slowRebound;
            rearSuspension.fastRebound = from.rearSuspension.fastRebound;
            rearSuspension.toeIn = from.rearSuspension.toeIn;
            rearSuspension.camber = from.rearSuspension.camber;

            rear1Suspension.stabilizer = from.rear1Suspension.stabilizer;
            rear1Suspension.suspType = from.rear1Suspension.suspType;
            rear1Suspension.springLength = from.rear1Suspension.springLength;
            rear1Suspension.stiffness = from.rear1Suspension.stiffness;
            rear1Suspension.absorbCoef = from.rear1Suspension.absorbCoef;
            rear1Suspension.slowBump = from.rear1Suspension.slowBump;
            rear1Suspension.fastBump = from.rear1Suspension.fastBump;
            rear1Suspension.slowRebound = from.rear1Suspension.slowRebound;
            rear1Suspension.fastRebound = from.rear1Suspension.fastRebound;
            rear1Suspension.toeIn = from.rear1Suspension.toeIn;
            rear1Suspension.camber = from.rear1Suspension.camber;

            rear2Suspension.stabilizer = from.rear2Suspension.stabilizer;
            rear2Suspension.suspType = from.rear2Suspension.suspType;
            rear2Suspension.springLength = from.rear2Suspension.springLength;
            rear2Suspension.stiffness = from.rear2Suspension.stiffness;
            rear2Suspension.absorbCoef = from.rear2Suspension.absorbCoef;
            rear2Suspension.slowBump = from.rear2Suspension.slowBump;
            rear2Suspension.fastBump = from.rear2Suspension.fastBump;
            rear2Suspension.slowRebound = from.rear2Suspension.slowRebound;
            rear2Suspension.fastRebound = from.rear2Suspension.fastRebound;
            rear2Suspension.toeIn = from.rear2Suspension.toeIn;
            rear2Suspension.camber = from.rear2Suspension.camber;

            // Aero is the last group; once these four lines run, every field declared in the class
            // has been copied.
            aero.cx = from.aero.cx;
            aero.sx = from.aero.sx;
            aero.frontDownforce = from.aero.frontDownforce;
            aero.rearDownforce = from.aero.rearDownforce;
        }

    }
}
