/*
 * Drives the pistol's ammo display. Start looks up the gun, its magazine socket, the two fire
 * points and the canvas, then adds a text component and collects the bullet icon renderers. Each
 * frame it recomputes the round count, and only when the count changes does it write it to the
 * text, the icons and the text color. EnemyTargeter reads originalFirePoint and modifyFirePoint
 * from this component when the gun fires.
 */
using MelonLoader;
using System;
using System.Collections.Generic;
using UnhollowerRuntimeLib;
using UnityEngine;
using BoneworksModdingToolkit;
using Harmony;
using StressLevelZero.Props.Weapons;
using StressLevelZero.AI;
using TMPro;
using StressLevelZero.Interaction;

namespace SmartPistol
{
    public class SmartPistolController : MonoBehaviour
    {
        public Transform originalFirePoint;
        public Transform modifyFirePoint;
        public MagazineSocket magSocket;
        public Gun gun;
        public TextMeshProUGUI tmp;

        private int lastAmmoCount = -1;

        public List<MeshRenderer> individualBullets = new List<MeshRenderer>();

        public SmartPistolController(IntPtr intPtr) : base(intPtr)
        {

        }


        public void Start()
        {
            Transform canvasTransform = gameObject.GetComponentInChildren<Canvas>().transform;

            gun = GetComponent<Gun>();
            magSocket = gun.magazineSocket;

            // FirePrefix switches the gun's fire point between these two transforms.
            originalFirePoint = transform.Find("Eder22_gripPoint").Find("OriginalFirePoint");
            modifyFirePoint = transform.Find("Eder22_gripPoint").Find("ModifyFirePoint");

            tmp = canvasTransform.Find("Text (TMP)").gameObject.AddComponent<TextMeshProUGUI>();

            tmp.text = "0";
            tmp.fontSize = 75.3f;

            tmp.alignment = TextAlignmentOptions.Center;

            SetupBulletList(canvasTransform.parent.Find("BulletCountRows"));
        }

        private void SetupBulletList(Transform countRowRoot)
        {
            // With no BulletCountRows the list stays empty and only the number is updated.
            if (countRowRoot == null)
                MelonLogger.Log("bulletcountrows is null");
            else
            {
                MelonLogger.Log("countrowroot exists, continuing");
                // Icons are numbered from 1 in row-then-child order, and the list keeps that
                // order, which UpdateAmmoCount's spent/unspent split depends on.
                int index = 0;
                for (int i = 0; i < countRowRoot.childCount; i++)
                {
                    Transform rowTransform = countRowRoot.GetChild(i);
                    for (int j = 0; j < rowTransform.childCount; j++)
                    {
                        index++;
                        rowTransform.GetChild(j).name = "BULLET_" + index;
                        individualBullets.Add(rowTransform.GetChild(j).gameObject.GetComponent<MeshRenderer>());
                    }

                }
            }
               
        }

        public void Update()
        {
            UpdateAmmoCount();
        }

        public void UpdateAmmoCount()
        {
            int ammoCount = magSocket.GetAmmoCount();
            // A live round in the chamber counts on top of the magazine's rounds.
            if (gun.cartridgeState == Gun.CartridgeStates.UNSPENT)
                ammoCount++;
            
            // lastAmmoCount starts at -1, so the first update paints even an empty gun; after that
            // repainting happens only when the count changes.
            if (ammoCount == lastAmmoCount)
                return;

            lastAmmoCount = ammoCount;

            tmp.text = ammoCount.ToString();

            for (int i = 0; i < individualBullets.Count; i++)
            {
                // The first icons turn spent as ammo drops. For example, with 12 icons and 9
                // rounds, indices 0 to 2 satisfy 9 < 12 - i and go spent, while the other nine
                // stay lit.
                if (ammoCount < individualBullets.Count - i)
                    individualBullets[i].material = Globals.spentMaterial;
                else
                    individualBullets[i].material = Globals.unspentMaterial;
            }


            // Five or fewer rounds shows red, 6 to 10 shows orange, and more than 10 shows white.
            if (ammoCount <= 10)
            {
                if (ammoCount <= 5)
                {
                    tmp.color = Globals.red;
                }
                else
                    tmp.color = Globals.orange;
            }
            else
                tmp.color = Color.white;
        }
    }
}
