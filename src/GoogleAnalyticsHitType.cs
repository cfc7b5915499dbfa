/*
 * Nine hit kinds with implicit values 0 to 8 in declaration order.
 */
using UnityEngine;

 public enum GoogleAnalyticsHitType
    {
        PAGEVIEW, APPVIEW, EVENT, TRANSACTION,
        ITEM, SOCIAL, EXCEPTION, TIMING, SCREENVIEW
    }
