/*
 * Scrolls a localized text line from right to left across a fixed band, then fades it out and
 * destroys it. Init fills in the text, places it just past the right bound at a random height and
 * fades it in. Update moves it every frame. Once its right edge passes the left bound, Update
 * switches to FadingOut, so the fade-out and Destroy start only once.
 */
using System;
using DG.Tweening;
using TMPro;
using ALRARO;
using UnityEngine;

public class BulletMessage : MonoBehaviour {
      public TextMeshPro Text;
      public float Speed = 3f;

      private float _posYMin = 9.5f;
      private float _posYMax = 10.5f;
      private float _leftBoundX = -10f;
      private float _rightBoundX = 10f;

      private enum StateEnum
      {
            Normal = 0,
            FadingOut = 1,
      }
      
      private StateEnum _state;
      
      public void Init(string key)
      {
            LocalizationManager.Apply(Text, key);

            var sd = Text.rectTransform.sizeDelta;
            // Half the text width is added so the left edge starts at the right bound; for
            // example, a width of 4 puts the center at x = 12.
            transform.position = new Vector3(
                  _rightBoundX + sd.x / 2, 
                  (UnityEngine.Random.Range(_posYMin, _posYMax))
                  );
            // From() tweens alpha up from 0 to its current value over half a second.
            WbtDOTween.DOFade(WbtTree.ScaleType.General, Text, 0, 0.5f)
                  .From();
      }

      private void OnDestroy()
      {
            Text.DOKill();
      }

      private void Update()
      {
            // Movement is in local space, while the bounds below are checked in world space.
            var pos = transform.localPosition;
            pos.x -= Speed * WbtTree.GeneralDeltaTime;
            transform.localPosition = pos;

            switch (_state)
            {
                  case StateEnum.Normal:
                  {
                        var sd = Text.rectTransform.sizeDelta;
                        var curRightX = transform.position.x + sd.x / 2;
                        
                        // The right edge is tested, so the whole text has left the band before the
                        // fade starts.
                        if (curRightX < _leftBoundX)
                        {
                              _state = StateEnum.FadingOut;
                              WbtDOTween.DOFade(WbtTree.ScaleType.General, Text, 0, 0.5f)
                                    .OnComplete(() =>
                                    {
                                          Destroy(gameObject);
                                    });
                        }
                        break;
                  }
                  case StateEnum.FadingOut:
                        break;
                  default:
                        throw new ArgumentOutOfRangeException();
            }
      }
}
