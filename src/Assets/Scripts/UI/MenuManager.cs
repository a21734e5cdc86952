/*
 * Keeps the list of open menus and updates them every frame through a persistent GameObject whose
 * behaviour calls Update. Menus are built and torn down by the assigned MenuFabric, which must be
 * set before ShowMenu or CloseMenu runs. While a modal menu is found, only that one is updated, so
 * only it sees keys such as Escape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    public static class MenuManager
    {
        static MenuManager()
        {
            // First use of any member creates the driver object, so menus get updates without any
            // scene setup.
            Create();
        }

        public static void Create()
        {
            if (!mObjectCreated)
            {
                var go = new GameObject("MenuManager", typeof(MenuManagerBehaviour))
                {
                    isStatic = true
                };
                // DontDestroyOnLoad keeps the driver across scene loads, and the flag stops a
                // second driver from being made.
                UnityEngine.Object.DontDestroyOnLoad(go);
                mObjectCreated = true;
            }
        }

        private static IMenuFabric _sMenuFabric;
        public static IMenuFabric MenuFabric
        {
            get { return _sMenuFabric; }
            set { _sMenuFabric = value; }
        }

        public static T ShowMenu<T>(params object[] parameters) where T : BaseMenuBehaviour
        {
            T menu = MenuFabric.Create<T>();
            mMenusInstances.Add(menu);

            menu.OnShowMenu(parameters);

            return menu;
        }

        public static void CloseMenu(BaseMenuBehaviour menu)
        {
            mMenusInstances.Remove(menu);

            menu.OnRemoveMenu();
            MenuFabric.Destroy(menu);
        }

        public static void CloseMenu<T>() where T : BaseMenuBehaviour
        {
            // Matches the exact runtime type, so an open subclass of T is not closed.
            var openedMenu = mMenusInstances.First(menu => menu.GetType().Equals(typeof(T)));
            if (openedMenu != null)
                CloseMenu(openedMenu);
        }

        private static List<BaseMenuBehaviour> mMenusInstances = new List<BaseMenuBehaviour>();

        private static bool mObjectCreated = false;

        //logica de update dos menus
        internal static void Update()
        {
            // Works on a snapshot so menus can open or close others from inside their own update
            // without changing the list being walked.
            BaseMenuBehaviour[] menusCopy = mMenusInstances.ToArray();

            // Modal menus are ordered by Priority and the last one is taken. When one exists, all
            // other menus skip this frame's update.
            BaseMenuBehaviour modalMenu = menusCopy.Where(menu => menu.IsModal).NewOrderBy(menu => menu.Priority).Last();
            if (modalMenu != null)
                modalMenu.UpdateRespectingModal();
            else
                menusCopy.ForEach(menu => menu.UpdateRespectingModal());
        }
    }

    internal class MenuManagerBehaviour : MonoBehaviour
    {
        void Update()
        {
            MenuManager.Update();
        }
    }
}
