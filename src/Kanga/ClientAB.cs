/*
 * Puts the player in one A/B group named in the server's first "game" document and keeps that
 * group across runs. A saved name is reused while the list still contains it; otherwise a group is
 * drawn uniformly at random and saved.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Utils;

namespace Kanga
{
    public class ClientAB : MonoSingleton<ClientAB>
    {
        private const string CLIENT_AB_GROUP = "CLIENT_AB_GROUP";

        public class Group
        {
            public string m_name;
        }

        private Group m_currentGroup;

        protected override void Init()
        {
            base.Init();

            // Needs at least one "game" document holding a non-empty abGroups array.
            List<string> names = Server.Instance.GetDocuments("game")[0]["abGroups"].Select(g => (string)g["name"]).ToList();
            string name = SaveDataManager.GetString(CLIENT_AB_GROUP, string.Empty);
            if (!names.Contains(name))
            {
                name = names[new System.Random().Next(names.Count)];
                SaveDataManager.SetString(CLIENT_AB_GROUP, name);
            }
            m_currentGroup = new Group { m_name = name };
        }

        public Group GetCurrentGroup()
        {
            return m_currentGroup;
        }
    }
}
