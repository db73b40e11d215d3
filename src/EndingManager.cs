/*
 * Chooses one of four ending objects from Dialogue System quest and item data. Start hides all
 * four, and CalculateEnding turns exactly one on. The choice depends only on whether quest
 * "Tree_death" succeeded and whether the "Ant_Items" count equals 3. The other values read here
 * matter only for the achievement on ending 1. In arena mode, the arena time is sent as a score
 * first.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndingManager : MonoBehaviour
{
   public GameObject end_1;
   public GameObject end_2;
   public GameObject end_3;
   public GameObject end_4;
   // Start is called before the first frame update
   void Start()
   {
      end_1.SetActive(false);
      end_2.SetActive(false);
      end_3.SetActive(false);
      end_4.SetActive(false);
   }

   public void OpenEndDoor()
   {
   }

   public void CalculateEnding()
   {
      if (GameManager.Instance.ifArenaMode)
      {
         // перейти в ачивки с рекордом раунда
         StatsAndAchievements.Instance.UpdateScore((int)GameManager.Instance.arenaTime);
      }
      
      var ifBigBosses = DialogueLua.GetQuestField("WinedOneOrTwoStanBosses", "State").AsString;
      
      var ifTree = DialogueLua.GetQuestField("Tree_death", "State").AsString;
      var ifAnts = DialogueLua.GetItemField("Ant_Items","count").AsInt;
      var ifRabbits = DialogueLua.GetItemField("Rabbit_spices","count").AsInt;
      var ifCroco = DialogueLua.GetItemField("Crocko_spices","count").AsInt;
      var ifFlints = DialogueLua.GetItemField("DemonFlints","count").AsInt;
      
      var ifBull1 = DialogueLua.GetQuestField("Bull_deaths", "Entry 1 State").AsString;
      var ifBull2 = DialogueLua.GetQuestField("Bull_deaths", "Entry 2 State").AsString;

      // If the tree did not die and there are 3 ants, end_2 is shown. If the tree died and there
      // are not 3 ants, end_3 is shown. If both hold, end_4 is shown. Each branch returns, so only
      // one ending is activated.
      if (ifTree != "success" && ifAnts == 3)
      {
         end_2.SetActive(true);
         return;
      }

      if (ifTree == "success" && ifAnts != 3)
      {
         end_3.SetActive(true);
         return;
      }

      if (ifTree == "success" && ifAnts == 3)
      {
         end_4.SetActive(true);
         return;
      }
      
      // This is reached only when the tree quest is not "success" and the ant count is not 3.
      end_1.SetActive(true);
      // The achievement is granted only if nothing was collected or done: zero ants, rabbits,
      // crocos and flints, and neither bull entry at "success".
      if (ifTree != "success" && ifAnts == 0 && ifRabbits == 0 && ifCroco == 0 && ifFlints == 0 &&
          ifBull1 != "success" && ifBull2 != "success")
      {
         GameManager.Instance.SetAch_achive_miss_0();
      }
      
      
   }
}
