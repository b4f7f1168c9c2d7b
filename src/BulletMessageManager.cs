/*
 * Spawns scrolling messages from Keys in order at random intervals between IntervalMin and
 * IntervalMax, wrapping back to the first key after the last. It also handles F1 and F2, which
 * open pages through the Steam helper.
 */
using UnityEngine;
using ALRARO;

public class BulletMessageManager : MonoBehaviour {
      public string[] Keys;
      public Transform Container;
      public float IntervalMax = 6;
      public float IntervalMin = 5;
      public GameObject BulletMessageTemplate;

      private int _index;
      private float _timer;

      private float _interval;
      
      private void Update()
      {
            _timer += WbtTree.GeneralDeltaTime;
            // _interval starts at 0, so the first message spawns on the first frame with positive
            // delta time.
            if (_timer > _interval)
            {
                  _timer = 0;
                  _interval = UnityEngine.Random.Range(IntervalMin, IntervalMax);
                  
                  // With an empty Keys array this index access throws.
                  Create(Keys[_index]);
                  _index++;
                  if (_index == Keys.Length)
                  {
                        _index = 0;
                  }
            }

            if (HyInputManager.GetKeyboardWasPressedThisFrame(UnityEngine.InputSystem.Key.F2))
            {
                  // The Chinese locale gets the QQ link; every other language gets Discord.
                  if (LocalizationManager.Instance.CurrentLanguageIs("zh-CN"))
                  {
                        HySteamHelper.OpenQQ();
                  }
                  else
                  {
                        HySteamHelper.OpenDiscord();
                  }
            }
            
            if (HyInputManager.GetKeyboardWasPressedThisFrame(UnityEngine.InputSystem.Key.F1))
            {
                  HySteamHelper.OpenStorePageInBrowser();
            }
      }

      private void Create(string key)
      {
            // The template is cloned under Container keeping its world position. It is activated
            // only after Init, so it first shows already positioned.
            var tmp = Instantiate(BulletMessageTemplate, Container, true);
            var com = tmp.GetComponent<BulletMessage>();
            com.Init(key);
            tmp.gameObject.SetActive(true);
      }
}
