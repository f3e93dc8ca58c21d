using System;
using QuadSequencer.Forms;

namespace QuadSequencer.HW {
	public abstract class I430 {
		public const int MinVoltage = 100;
		public const int MaxVoltage = 3000;

		public QHVS.State State;
		public HardwareSettings HWSettings;

		public bool Interlock;
		public bool Armed;

		public QHVS.IO Trigger;

		public class Reading {
			public int Voltage;
			public double Current;
		}
		public Reading[] Readings;

		public delegate void ErrorWarningEventHandler(String text, bool isError);
		public ErrorWarningEventHandler OnErrorWarningEvent;

		public delegate void ArmedChangedEventHandler(bool newArmed);
		public ArmedChangedEventHandler OnArmedChanged;

		public delegate void UpdatedEventHandler(I430 sender, QHVS.State state, Reading[] readings);
		public UpdatedEventHandler OnUpdatedEvent;

		protected bool _TriggerLatch = false;
		/// <summary>
		/// Reading the property clears it, so each latched trigger is reported to only one reader.
		/// </summary>
		public bool TriggerLatch {
			get {
				bool r = _TriggerLatch;
				_TriggerLatch = false;
				return r;
			}
			set {
				_TriggerLatch = value;
			}
		}

		protected I430() {
			State = new QHVS.State();
			HWSettings = new HardwareSettings();

			// All four readings exist from construction, before any hardware reply.
			Readings = new Reading[4];
			for (int i = 0; i < 4; i++) {
				Readings[i] = new Reading();
			}
		}

		// returns true if success
		public abstract bool Open();
		
		// Updates hardware now.
		public abstract void Prepare(QHVS.State state);

		// Set output voltages, etc.
		public abstract void Do();

		// Changes are made to settings side only, if any.
		public abstract void Apply(HardwareSettings hws);

		// Like an abort - should 'set to 0V if floating' be used in this case?
		public abstract void Disarm();

		// Stop talking to hardware and disable outputs
		public abstract void Disconnect();
		
		public abstract void TimerTick();
	}
}
