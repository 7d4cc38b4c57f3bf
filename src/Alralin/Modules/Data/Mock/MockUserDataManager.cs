/*
 * Hands out one shared mock object per data area. Each object is created lazily on first request
 * and cached in a static field for the rest of the process. Creation uses a plain null check with
 * no locking. Some objects are seeded when created: the decks get one MockDeck and the packs get
 * one CardPack with id 1. The inventory's constructor reads static data, so static data must be
 * loaded before the first GetMockUserInventory call.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
    public static class MockUserDataManager
    {
        private static IUser mockUser;
        private static IUserStats mockUserStats;
        private static IUserInventory mockUserInventory;
        private static IDecks mockDecks;
        private static IUserMissions mockUserMissions;
        private static IUserPacks mockPacks;
        private static ITutorial mockTutorial;
        private static IUserJokers mockJokers;

        public static IUser GetMockUser()
        {
            if (mockUser == null)
            {
                mockUser = new MockUser();
            }

            return mockUser;
        }

        public static IUserStats GetMockUserStats()
        {
            if (mockUserStats == null)
            {
                mockUserStats = new MockUserStats();
            }

            return mockUserStats;
        }

        public static IUserInventory GetMockUserInventory()
        {
            if (mockUserInventory == null)
            {
                mockUserInventory = new MockInventory();
            }

            return mockUserInventory;
        }

        public static IDecks GetMockDecks(UserDeckType type)
        {
            // Event decks throw; every other deck type returns the same shared instance.
            if (type == UserDeckType.Event)
            {
                throw new NotImplementedException();
            }

            if (mockDecks == null)
            {
                MockDecks md = new MockDecks();
                md.Add(new MockDeck());
                mockDecks = md;
            }

            return mockDecks;
        }

        public static IUserMissions GetMockMissions()
        {
            if (mockUserMissions == null)
            {
                var mum = new MockUserMissions();
                mockUserMissions = mum;
            }

            return mockUserMissions;
        }

        public static IUserPacks GetMockPacks()
        {
            if (mockPacks == null)
            {
                // Let's add one dummy pack
                MockPacks mum = new MockPacks();
                // Added through Add, so no OnChanged is raised while seeding.
                mum.Add(new MockPack(1, PackType.CardPack));
                mockPacks = mum;
            }

            return mockPacks;
        }

        public static ITutorial GetMockTutorial()
        {
            if (mockTutorial == null)
            {
                mockTutorial = new MockTutorial();
            }

            return mockTutorial;
        }

        public static IUserJokers GetMockJokers()
        {
            if (mockJokers == null)
            {
                mockJokers = new MockUserJokers();
            }

            return mockJokers;
        }
    }
}
