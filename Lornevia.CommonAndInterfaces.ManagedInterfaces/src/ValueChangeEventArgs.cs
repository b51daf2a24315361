using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    /// <summary>
    /// This object is used when a VolatileParameter changes and information about
    /// the change must be passed on.
    /// </summary>
    public class ValueChangeEventArgs : EventArgs, IDisposable {
        /// <summary>
        /// This is the attribute snapshot that the volatile parameter had when the event was raised.
        /// </summary>
        private AttributeCollection _attributes;

        private bool disposed;
        IVolatileParameterControl vpc;

        /// <summary>
        /// The value of the volatile parameter
        /// </summary>
        public readonly object parameterValue;
        /// <summary>
        /// When this change happened
        /// </summary>
        public readonly UInt64 parameterTime;
        /// <summary>
        /// The source of the change (Remote, Local, Automatic or Manual)
        /// </summary>
        public readonly Lornevia.CommonAndInterfaces.ManagedInterfaces.ChangeType changeType;

        /// <summary>
        /// A reference to the object that triggered the event (Used for instance to add users)
        /// </summary>
        public object parameterObject;

        /// <summary>
        /// Attributes for this object.
        /// </summary>
        public AttributeCollection Attributes {
            get {
                // The snapshot is taken on first access, not at construction, so it reflects the
                // attributes at that moment. Take it before Dispose, which clears parameterObject.
                if (_attributes == null) {
                    _attributes = new AttributeCollection(parameterObject);
                }
                return _attributes;
            }
        }

        /// <summary>
        /// Creates an instance of the object.
        /// </summary>
        /// <param name="val">The value of the volatile parameter.</param>
        /// <param name="time">When this change happened.</param>
        /// <param name="type">The source of the change (Remote, Local, Automatic or Manual)</param>
        /// <param name="parameter">A reference to the parameter object.</param>
        public ValueChangeEventArgs(object val, UInt64 time, Lornevia.CommonAndInterfaces.ManagedInterfaces.ChangeType type, object parameter = null) {
            parameterValue = val;
            parameterTime = time;
            changeType = type;
            parameterObject = parameter;
            // Registers this object as a user of the parameter when the parameter supports it.
            // Dispose must be called to remove that registration again.
            vpc = parameterObject as IVolatileParameterControl;
            if (vpc != null) {
                vpc.AddUser(this);
            }
        }
        /// <summary>
        /// The change was a local change.
        /// </summary>
        public bool IsLocalChange {
            get {
                return changeType == ChangeType.PCT_LOCAL;
            }
        }

        /// <summary>
        /// Takes a snapshot of the attribute flags currently set on this object.
        /// If a snaphot already is taken, the existing snapshot is kept.
        /// </summary>
        public void MakeAttributeSnapshot() {
            // Call this early to fix the attributes as they were near the time of the change.
            if (_attributes == null) {
                _attributes = new AttributeCollection(parameterObject);
            }
        }

        /// <summary>
        /// Overrides the attribute snapshot on the volatile parameter.
        /// </summary>
        /// <param name="attributes">Attributes that should be used instead.</param>
        public void SetAttributes(AttributeCollection attributes) {
            // Replaces any existing snapshot. Passing null makes the next access take a fresh one.
            _attributes = attributes;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // The disposed flag guards this block, so RemoveUser runs at most once however often
            // Dispose is called.
            if (!disposed) {
                if (disposing) {
                    if (vpc != null)
                        vpc.RemoveUser(this);
                    parameterObject = null;
                    vpc = null;
                }
            }
            // The object is marked disposed even when called with disposing false, so a later
            // Dispose(true) would not remove the user.
            disposed = true;
        }
    }
}
