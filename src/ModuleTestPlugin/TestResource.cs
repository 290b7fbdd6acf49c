/*
 * Holds fixed GUID strings in public static fields, one per default resource kind such as terrain,
 * avatar, weather, animal, 3dp, scene, article and 3dp node. Test code reads them to pick default
 * resources by identifier.
 */
using ResTransfer;
using UnityEngine;

namespace ModuleTestPlugin
{
    public class TestResource
    {
        public static string defTerrainGuid = "a986a8fa-4005-4d6e-923d-c3894f4cf30f";

        public static string defAvatarGuid = "3af9ea73-d66a-4b64-a7d5-784b14f1c163";
        public static string defWeatherGuid = "d24b2e94-787a-457d-8d9f-04b04cafc85c";
        public static string defAnimalGuid = "71b726ec-867c-421d-bcd4-4920ed12801d";
        public static string def3dpGuid = "f52f75ce-87bc-4408-94f5-9f502c31caf9";
        public static string defSenceGuid = "5e6c2b57-d71f-4c98-af55-dd9dfc0b67e6";
        public static string defArticalGuid = "0aebe28f-37c0-4d65-8faf-0b774215b212";
        public static string def3dpNodeGuid = "1102b419-cc44-440c-bbcf-ba63c7feaa01";


    }
}
