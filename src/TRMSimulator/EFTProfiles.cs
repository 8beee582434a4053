/*
 * Holds the timing profile for simulated terminal steps in static state shared by every caller.
 * Each ProfileEntry value indexes one ProfileItem that records whether the step is active and the
 * range from which GetRandomTimeout draws a delay, using one shared Random.
 */
using System;
using System.Windows.Forms;


namespace TRMSimulator
{
    public static class EFTProfiles
    {
        public static int useCardMode = 0;
        public static int useAuthAnswer = 0;
        /// <summary>
        /// The numeric values index ProfileItems, so the array must list items in this order;
        /// LastItem has no item of its own.
        /// </summary>
        public enum ProfileEntry
        {
            // Cylic Profile
            InsertCard = 0,
            PressOk,
            Auth,
            RemoveCard,
            Paymit,

            LastItem,
        }

        public struct ProfileItem
        {
            public bool active;
            public int lowTime;
            public int highTime;

            public ProfileItem(bool Active, int LowTime, int HighTime)
            {
                active = Active;
                lowTime = LowTime;
                highTime = HighTime;
            }
        }
        /// <summary>
        /// One item per entry, in enum order, all inactive at start.
        /// </summary>
        public static ProfileItem[] ProfileItems = new ProfileItem[] { 
            // ProfileEntry.InsertCard
            new ProfileItem(false,1,5),
            // ProfileEntry.PressOk
            new ProfileItem(false,5,10),
            // ProfileEntry.Auth
            new ProfileItem(false,1,5),
            // ProfileEntry.RemoveCard
            new ProfileItem(false,1,5),
            // ProfileEntry.Paymit
            new ProfileItem(false,1,5) 
        };

        public static bool GetActive(ProfileEntry pe)
        {
            return ProfileItems[(int)pe].active;
        }
        public static void SetActive(ProfileEntry pe,bool active)
        {
            ProfileItems[(int)pe].active=active;
        }
        /// <summary>
        /// If highTime does not exceed lowTime, lowTime is returned unchanged.
        /// </summary>
        public static int GetRandomTimeout(ProfileEntry pe)
        {
            if (ProfileItems[(int)pe].highTime <= ProfileItems[(int)pe].lowTime)
                return ProfileItems[(int)pe].lowTime;
            // Random.Next excludes its upper bound, so PressOk with 5 and 10 yields a value from 5
            // to 9.
            return random.Next(ProfileItems[(int)pe].lowTime, ProfileItems[(int)pe].highTime);
        }
        public static Random random = new Random();
    }
}
