/*
 * Connects .NET handlers to a COM source's outgoing event interface through a connection point.
 * Each add_ method subscribes one handler by creating a _DYTMCOrdEvents_SinkHelper, calling Advise
 * with it on the connection point and keeping it in a list. The matching remove_ method finds that
 * helper, calls Unadvise with its cookie and drops it. Init looks up the connection point lazily
 * on the first add, using the IConnectionPointContainer given to the constructor. All event kinds
 * share one helper list and one connection point, which is released when the last helper of any
 * kind is removed; every add and remove runs under a lock on this instance.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace QuadeRex {
    /// <summary>
    ///  This class contains the information about the events that can be sourced for the interface: DYTMCOrdEvents .<br />
    /// </summary>
    /// <remarks>Exposed by interface _DYTMCOrdEvents_Event.</remarks>
    internal sealed partial class _DYTMCOrdEvents_EventProvider : _DYTMCOrdEvents_Event, IDisposable {
        /// <summary>
        /// Finds the connection point for the single event interface this provider serves and
        /// creates an empty helper list. Each add_ method calls it only while m_ConnectionPoint is
        /// null, so it runs again after the last handler has been removed and everything was
        /// released.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pNewConnectionPoint = null;
            // The interface identifier passed to FindConnectionPoint; it decides which of the
            // container's connection points is used for every event kind below.
            System.Guid IID_DYTMCOrdEvents = new System.Guid(0x47B92F99, 0x405C, 0x4A78, 0xA7, 0xFE, 0xAA, 0x0E, 0x7A, 0xC0, 0x22, 0x62);
            // FindConnectionPoint on the ComTypes interface reports failure as an exception. If it
            // throws, m_ConnectionPoint stays null and no list is created, so the next add tries
            // the lookup again.
            m_ConnectionPointContainer.FindConnectionPoint(ref IID_DYTMCOrdEvents, out pNewConnectionPoint);
            m_ConnectionPoint = pNewConnectionPoint;
            // A new list is made each time a connection point is found, so helpers from an
            // earlier, released connection are not carried over.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Subscribes one OnLogonS handler. Each call makes its own sink helper and its own Advise
        /// call, so adding the same delegate twice gives two helpers and two cookies, and two
        /// removes are then needed to take both away.
        /// </summary>
        public void add_OnLogonS(_DYTMCOrdEvents_OnLogonSEventHandler handler) {
            // Locks this instance so that the lazy Init, the Advise call and the list update
            // cannot interleave with another add or remove. The finally block releases the lock
            // even when Advise throws.
            System.Threading.Monitor.Enter(this);
            try {
                // The connection point is null before the first subscription and after the last
                // one is removed, so this check is what starts, or restarts, the COM connection.
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise hands the helper to the COM source and returns a cookie identifying this
                // one subscription. If it throws, the helper is never added to the list.
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                // The cookie is kept on the helper because the remove method needs it for
                // Unadvise, to cancel exactly this subscription and no other.
                EventSinkHelper.m_dwCookie = pdwCookie;
                // Only the OnLogonS delegate field is filled in on this helper, and that field is
                // what remove_OnLogonS compares against.
                EventSinkHelper.m_OnLogonSDelegate = handler;
                // Adding to the list keeps the helper referenced from managed code while it is
                // advised, and makes it findable by the remove methods.
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels the first subscription whose helper holds a delegate equal to handler. A null
        /// handler, or one that was never added, matches nothing and the call changes nothing; with
        /// duplicates, each call removes only one.
        /// </summary>
        public void remove_OnLogonS(_DYTMCOrdEvents_OnLogonSEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // The list is null before the first add and after the last remove; in both cases
                // there is nothing to unadvise.
                if (m_aEventSinkHelpers != null) {
                    // count is read once before any removal; because the loop stops at the first
                    // match, the RemoveAt below never leaves the loop reading past the end.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        // Delegate Equals compares target and method, so a separately created
                        // delegate for the same method on the same object also matches.
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnLogonSDelegate)) {
                            // The helper leaves the list before its saved cookie is passed to
                            // Unadvise.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // count is the size before removal, so 1 means the list is now empty.
                            // Example: with two helpers, count is 2 and the connection stays; a
                            // later remove then sees count 1 and releases it.
                            if (count == 1) {
                                // Releasing the connection point and nulling both fields returns
                                // the provider to its starting state, so the next add runs Init
                                // again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stops after one match, so a duplicate subscription of the same
                            // delegate stays advised.
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Same subscription steps as add_OnLogonS, but the handler goes into the helper's
        /// OnReportQuery field; the helper joins the same list and connection point as every other
        /// event kind.
        /// </summary>
        public void add_OnReportQuery(_DYTMCOrdEvents_OnReportQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                // A separate Advise per handler means the source holds one sink per subscribed
                // delegate, not one per provider.
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnReportQueryDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Mirrors remove_OnLogonS but matches on the OnReportQuery field. Because the list holds
        /// helpers of every event kind, removing the last report-query handler keeps the connection
        /// while handlers for other events remain.
        /// </summary>
        public void remove_OnReportQuery(_DYTMCOrdEvents_OnReportQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnReportQueryDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // The release depends on the total number of helpers of all kinds, not
                            // only on report-query ones.
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnDealQuery handler; apart from the delegate field it sets, the steps
        /// match the other add_ methods.
        /// </summary>
        public void add_OnDealQuery(_DYTMCOrdEvents_OnDealQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // Init is called inside the lock, so two threads adding at once cannot both run
                // the lookup and overwrite each other's connection point.
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                // The delegate is stored after Advise has returned its cookie.
                EventSinkHelper.m_OnDealQueryDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnDealQuery subscription. A handler added through a different add_ method is
        /// not found here, since only the OnDealQuery field is compared.
        /// </summary>
        public void remove_OnDealQuery(_DYTMCOrdEvents_OnDealQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnDealQueryDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // The cookie saved at Advise time identifies which sink the source
                            // should drop.
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnUserDefinsFuncResult handler through a new helper and a new cookie.
        /// </summary>
        public void add_OnUserDefinsFuncResult(_DYTMCOrdEvents_OnUserDefinsFuncResultEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                // If this Advise throws on the very first add, the connection point from Init
                // stays set and the list stays empty, ready for the next add.
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnUserDefinsFuncResultDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Cancels one OnUserDefinsFuncResult subscription. When m_aEventSinkHelpers is null it
        /// returns without touching the connection point.
        /// </summary>
        public void remove_OnUserDefinsFuncResult(_DYTMCOrdEvents_OnUserDefinsFuncResultEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnUserDefinsFuncResultDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // Example: three helpers of mixed kinds give count 3 here, so only
                            // this helper is unadvised and the connection stays open for the other
                            // two.
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnOrdRptF handler; the new helper carries only this delegate and its own
        /// cookie.
        /// </summary>
        public void add_OnOrdRptF(_DYTMCOrdEvents_OnOrdRptFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnOrdRptFDelegate = handler;
                // The list keeps subscription order, and removal scans it from the front, so the
                // earliest matching subscription is the one removed first.
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnOrdRptF subscription, matching on the helper's OnOrdRptF field.
        /// </summary>
        public void remove_OnOrdRptF(_DYTMCOrdEvents_OnOrdRptFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnOrdRptFDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise runs under the same lock as Advise, so a cookie cannot be
                            // cancelled while another thread is still adding it.
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnOrdMatF handler with the same lazy-connect, Advise and store sequence.
        /// </summary>
        public void add_OnOrdMatF(_DYTMCOrdEvents_OnOrdMatFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                // Each call yields a distinct cookie, which is what lets two subscriptions of the
                // same delegate be removed one at a time.
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnOrdMatFDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnOrdMatF subscription; the scan is linear over helpers of every event kind.
        /// </summary>
        public void remove_OnOrdMatF(_DYTMCOrdEvents_OnOrdMatFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnOrdMatFDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // Checked only after a match, so a remove that finds nothing never
                            // releases the connection.
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnOrdResult handler through its own helper and cookie.
        /// </summary>
        public void add_OnOrdResult(_DYTMCOrdEvents_OnOrdResultEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // Also true after a full release by any remove method, because they all null the
                // same shared field.
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnOrdResultDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnOrdResult subscription, matching on the helper's OnOrdResult field.
        /// </summary>
        public void remove_OnOrdResult(_DYTMCOrdEvents_OnOrdResultEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnOrdResultDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                // Clearing this also clears the connection shared by all other
                                // event kinds, which is safe only because count 1 means no other
                                // helper remains.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnRfOrdRptRF handler; only the OnRfOrdRptRF field of the new helper is
        /// set.
        /// </summary>
        public void add_OnRfOrdRptRF(_DYTMCOrdEvents_OnRfOrdRptRFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                // The helper passed to Advise is the object the source calls back when this event
                // fires.
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnRfOrdRptRFDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnRfOrdRptRF subscription; null or unknown handlers leave the list and
        /// connection unchanged.
        /// </summary>
        public void remove_OnRfOrdRptRF(_DYTMCOrdEvents_OnRfOrdRptRFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnRfOrdRptRFDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnRfOrdMatRF handler, connecting lazily if no connection point is held.
        /// </summary>
        public void add_OnRfOrdMatRF(_DYTMCOrdEvents_OnRfOrdMatRFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                // Stored on the helper so the remove method can identify it later by delegate
                // equality.
                EventSinkHelper.m_OnRfOrdMatRFDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnRfOrdMatRF subscription, matching on the helper's OnRfOrdMatRF field.
        /// </summary>
        public void remove_OnRfOrdMatRF(_DYTMCOrdEvents_OnRfOrdMatRFEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnRfOrdMatRFDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnRfOrdResult handler with the same lazy-connect, Advise and store steps.
        /// </summary>
        public void add_OnRfOrdResult(_DYTMCOrdEvents_OnRfOrdResultEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnRfOrdResultDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnRfOrdResult subscription; if it was the last helper of any kind, the
        /// connection point is released as well.
        /// </summary>
        public void remove_OnRfOrdResult(_DYTMCOrdEvents_OnRfOrdResultEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnRfOrdResultDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnRfReportQuery handler through a new helper and cookie.
        /// </summary>
        public void add_OnRfReportQuery(_DYTMCOrdEvents_OnRfReportQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnRfReportQueryDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnRfReportQuery subscription, matching on the helper's OnRfReportQuery
        /// field.
        /// </summary>
        public void remove_OnRfReportQuery(_DYTMCOrdEvents_OnRfReportQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnRfReportQueryDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Subscribes an OnRfDealQuery handler; the helper shares the list and connection point
        /// with the other event kinds.
        /// </summary>
        public void add_OnRfDealQuery(_DYTMCOrdEvents_OnRfDealQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_ConnectionPoint == null)
                    Init();
                _DYTMCOrdEvents_SinkHelper EventSinkHelper = new _DYTMCOrdEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(EventSinkHelper, out pdwCookie);
                EventSinkHelper.m_dwCookie = pdwCookie;
                EventSinkHelper.m_OnRfDealQueryDelegate = handler;
                m_aEventSinkHelpers.Add(EventSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes one OnRfDealQuery subscription, releasing the shared connection only when the
        /// list held just this one helper.
        /// </summary>
        public void remove_OnRfDealQuery(_DYTMCOrdEvents_OnRfDealQueryEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (m_aEventSinkHelpers != null) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++) {
                        _DYTMCOrdEvents_SinkHelper EventSinkHelper = (_DYTMCOrdEvents_SinkHelper) m_aEventSinkHelpers[index];
                        if (handler != null && handler.Equals(EventSinkHelper.m_OnRfDealQueryDelegate)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if (count == 1) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Only stores the container; no connection point is looked up and nothing is advised until
        /// the first add.
        /// </summary>
        public _DYTMCOrdEvents_EventProvider(Object container) {
            // The cast asks the object for IConnectionPointContainer and throws
            // InvalidCastException if it does not provide it.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) container;
        }
        /// <summary>
        /// Calls GC.SuppressFinalize on this instance and does nothing else; connections are
        /// released by the remove methods when the last helper goes.
        /// </summary>
        public void Dispose() {
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Set once by the constructor and read only by Init to find the connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Helpers for all event kinds, in subscription order; null before the first add and again
        /// after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means there is no live connection; Init sets it, and it is released and cleared
        /// when the last helper is removed.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    }
}
