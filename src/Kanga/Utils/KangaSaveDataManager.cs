/*
 * SaveDataManager subclass in Kanga.Utils that adds no members of its own.
 */
using Core.Utils;

namespace Kanga.Utils
{
    public class KangaSaveDataManager : SaveDataManager
    {
    }
}
