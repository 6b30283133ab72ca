/*
 * Keeps the last contact of every simulated touch pointer and injects them into Windows through
 * touch injection. Update, IdleUpdate and Reset each change the shared contacts and active arrays
 * under one lock, then pass a frame to Inject. Inject sends only the active pointers, so a frame
 * always carries every pointer that is down or hovering. The first Update initializes injection;
 * IdleUpdate and Reset inject nothing while no pointer is active.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using NLog;

namespace Ranorex.Core.Touch
{
    /// <summary>
    /// The state of all simulated touch pointers; every change is injected for all active pointers at
    /// once (Windows touch injection needs the complete set of contacts in each frame).
    /// </summary>
    internal sealed class TouchState
    {
        /// <summary>
        /// Only Inject writes to it, at Debug level, when an injection fails.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Half the size of the contact area around the touch point; for x = 100, y = 50 the
        /// rectangle spans 98..102 by 48..52.
        /// </summary>
        private const int ContactRadius = 2;

        /// <summary>
        /// Indexed by pointer id; entries keep their last position after the pointer is lifted, so
        /// GetPointerPos still reports it.
        /// </summary>
        private readonly NativeMethods.POINTER_TOUCH_INFO[] contacts = new NativeMethods.POINTER_TOUCH_INFO[Ranorex.Touch.MaxPointers];
        /// <summary>
        /// Marks the pointers that Inject puts into a frame; a pointer is set active in Update and
        /// cleared after its Up frame or by Reset.
        /// </summary>
        private readonly bool[] active = new bool[Ranorex.Touch.MaxPointers];
        /// <summary>
        /// Guards contacts, active and initialized against concurrent calls.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Stays false if InitializeTouchInjection fails, so the next Update tries again.
        /// </summary>
        private bool initialized;

        /// <summary>Whether any pointer is down or hovering.</summary>
        public bool HasActivePointers
        {
            get
            {
                lock (syncRoot)
                    return Array.IndexOf(active, true) >= 0;
            }
        }

        /// <summary>Whether the pointer is down or hovering.</summary>
        public bool IsPointerActive(int pointer)
        {
            lock (syncRoot)
                return IsValid(pointer) && active[pointer];
        }

        /// <summary>The last screen position of the pointer.</summary>
        public Point GetPointerPos(int pointer)
        {
            lock (syncRoot)
            {
                // An out-of-range id gives Point.Empty; a valid id that was never updated gives
                // (0, 0) from the default contact.
                if (!IsValid(pointer))
                    return Point.Empty;
                var location = contacts[pointer].pointerInfo.ptPixelLocation;
                return new Point(location.x, location.y);
            }
        }

        /// <summary>
        /// Sets the pointer to the given flags and position and injects the frame; a pointer sent with
        /// <see cref="TouchFlags.Up"/> is inactive afterwards.
        /// </summary>
        public void Update(int pointer, TouchFlags flags, int x, int y)
        {
            // The id is checked before the lock and before injection is initialized, so a bad id
            // changes nothing.
            if (!IsValid(pointer))
                throw new ArgumentOutOfRangeException("pointer");

            lock (syncRoot)
            {
                // On failure this throws RanorexException with the Win32 error text, before any
                // contact is changed.
                EnsureInitialized();
                contacts[pointer] = CreateContact(pointer, flags, x, y);
                // The pointer must be active before Inject, or it would not be in the frame.
                active[pointer] = true;

                // the other active pointers stay where they are
                for (int i = 0; i < active.Length; i++)
                {
                    // Any DOWN or UP bit a pointer was last sent with is replaced by UPDATE, so
                    // the Windows state of the other contacts does not change.
                    if (i != pointer && active[i])
                        contacts[i].pointerInfo.pointerFlags = ToUpdateFlags(contacts[i].pointerInfo.pointerFlags);
                }

                // Update does not check whether the injection succeeded.
                Inject();

                // A lifted pointer goes into exactly one frame, its Up frame, and then drops out
                // of the later ones.
                if ((flags & TouchFlags.Up) != 0)
                    active[pointer] = false;
            }
        }

        /// <summary>
        /// Repeats the current frame for the active pointers, so Windows does not drop contacts that
        /// did not change; returns whether a frame was injected.
        /// </summary>
        public bool IdleUpdate()
        {
            lock (syncRoot)
            {
                // Returns false without calling Windows when nothing is active.
                if (Array.IndexOf(active, true) < 0)
                    return false;
                for (int i = 0; i < active.Length; i++)
                {
                    // Unlike Update, this also rewrites the pointer that changed last, so a Down
                    // is not sent a second time.
                    if (active[i])
                        contacts[i].pointerInfo.pointerFlags = ToUpdateFlags(contacts[i].pointerInfo.pointerFlags);
                }
                return Inject();
            }
        }

        /// <summary>Lifts all active pointers.</summary>
        public void Reset()
        {
            lock (syncRoot)
            {
                bool any = false;
                for (int i = 0; i < active.Length; i++)
                {
                    if (!active[i])
                        continue;
                    any = true;
                    var flags = contacts[i].pointerInfo.pointerFlags;
                    // A pointer in contact is sent UP; a hovering one is sent UPDATE alone,
                    // without INRANGE.
                    contacts[i].pointerInfo.pointerFlags = (flags & NativeMethods.POINTER_FLAGS.INCONTACT) != 0
                        ? NativeMethods.POINTER_FLAGS.UP
                        : NativeMethods.POINTER_FLAGS.UPDATE;
                }
                if (any)
                    Inject();
                // The pointers become inactive even if the injection failed.
                Array.Clear(active, 0, active.Length);
            }
        }

        private static bool IsValid(int pointer)
        {
            return pointer >= 0 && pointer < Ranorex.Touch.MaxPointers;
        }

        private static NativeMethods.POINTER_FLAGS ToUpdateFlags(NativeMethods.POINTER_FLAGS flags)
        {
            // For example, INRANGE | INCONTACT | DOWN becomes INRANGE | INCONTACT | UPDATE; every
            // other bit is dropped.
            var kept = flags & (NativeMethods.POINTER_FLAGS.INRANGE | NativeMethods.POINTER_FLAGS.INCONTACT);
            return kept | NativeMethods.POINTER_FLAGS.UPDATE;
        }

        private static NativeMethods.POINTER_TOUCH_INFO CreateContact(int pointer, TouchFlags flags, int x, int y)
        {
            var contact = new NativeMethods.POINTER_TOUCH_INFO();
            contact.pointerInfo.pointerType = NativeMethods.POINTER_INPUT_TYPE.TOUCH;
            contact.pointerInfo.pointerId = pointer;
            // The numeric TouchFlags value is passed to Windows unchanged as the pointer flags.
            contact.pointerInfo.pointerFlags = (NativeMethods.POINTER_FLAGS)(int)flags;
            contact.pointerInfo.ptPixelLocation = new NativeMethods.POINT(x, y);
            contact.touchFlags = NativeMethods.TOUCH_FLAGS.NONE;
            contact.touchMask = NativeMethods.TOUCH_MASK.TOUCH_MASK_CONTACTAREA | NativeMethods.TOUCH_MASK.TOUCH_MASK_PRESSURE;
            // Area and pressure are set for every contact, as the touchMask declares.
            contact.rcContact = new NativeMethods.RECT(x - ContactRadius, y - ContactRadius, x + ContactRadius, y + ContactRadius);
            contact.pressure = 512;
            return contact;
        }

        private void EnsureInitialized()
        {
            if (initialized)
                return;
            if (!NativeMethods.InitializeTouchInjection(Ranorex.Touch.MaxPointers))
                throw new RanorexException("Touch injection could not be initialized: " + new Win32Exception(Marshal.GetLastWin32Error()).Message);
            initialized = true;
        }

        private bool Inject()
        {
            // Frames are packed in pointer index order; for pointers 0 and 3 active, the frame
            // holds two contacts, 0 then 3.
            int count = 0;
            for (int i = 0; i < active.Length; i++)
                if (active[i]) count++;
            if (count == 0)
                return false;

            var frame = new NativeMethods.POINTER_TOUCH_INFO[count];
            int n = 0;
            for (int i = 0; i < active.Length; i++)
                if (active[i]) frame[n++] = contacts[i];

            if (!NativeMethods.InjectTouchInput(frame.Length, frame))
            {
                // The error is read right after the failed call, and the log message is built only
                // when Debug logging is enabled.
                var error = new Win32Exception(Marshal.GetLastWin32Error());
                logger.Debug(() => "InjectTouchInput failed: " + error.Message);
                return false;
            }
            return true;
        }
    }
}
