/*
 * Creates, in code, every object of one level scene for level index 0 to 35. Build derives the
 * finish, end and ground extents from the index, lays the track and adds the characters, camera,
 * food, obstacles and triggers. It adds the level object last. The Level step fills a template
 * with each prefab the level uses and then instantiates it. The helpers at the end give every
 * builder the same defaults: Obj copies a parent's layer and places children locally, Audio makes
 * silent-until-played sources, and Clip reads event pairs.
 */
using UnityEngine;

// Builds one level scene (scenes 2-37) as its scene file would: the UI root, ground, lanes and
// walls, the player, tiger, camera, food, old lady, crowd, crate, trigger messages, finish line,
// fat guy, end trigger, roar texture and the level object with its prefabs. The hero runs along
// -x from x = 0; the tiger starts behind him at +x, the finish line and fat guy lie ahead.
public static class LevelScene
{
	const int groundLayer = 11;
	const int laneLayer = 8;

	public static void Build(int levelId)
	{
		Scenes.UIRoot();

		// Chapters add length: 150 units in the first level of a chapter up to 205 in the last.
		float finishX = -(150 + 5 * (levelId % 12));
		float endX = finishX - 70;
		// The ground begins 60 units behind the start, so the tiger at x = 14 also stands on it.
		float groundStart = 60;
		float groundEnd = endX - 400;

		Track(groundStart, groundEnd);

		RFR_PlayerController player = Player();
		Tiger();
		Camera(player);

		// Food every 20 units, alternately either side of the middle lane: steer onto it to eat it,
		// or run down the middle past it for willpower.
		string[] foods = { "Donut", "Burger", "Cake", "HotDog" };
		int[] calories = { 300, 500, 400, 350 };
		int n = 0;
		// With finishX -150 the loop stops once x reaches -135 or beyond, placing six foods at x =
		// -25, -45, -65, -85, -105 and -125. With -205 it places nine. Foods then lies 15 or more
		// units short of the finish.
		for (float x = -25; x > finishX + 15; x -= 20, n++)
			Food(foods[n % 4], calories[n % 4], new Vector3(x, 1, n % 2 == 0 ? 2.5f : -2.5f));

		OldLady(new Vector3(-70, 0, 2));
		for (int i = 0; i < 4; i++)
			Crowd(i, new Vector3(-8 - 2 * i, 0, -6 + (i % 2)));
		Crate(new Vector3(-45, 0, 3));
		Crate(new Vector3(-105, 0, 0));

		TriggerMessage("Tap fast to run!", -5);
		TriggerMessage("Swipe right to barge through crates.", -38);
		TriggerMessage("Swipe down to roll, swipe up to stop.", -85);

		Finish(finishX);
		FatGuy(new Vector3(finishX - 10, 0, 0));
		EndTrigger(endX);
		Roar();

		// Runs last, so the player, tiger and camera that the level instance looks for already
		// exist.
		Level(levelId);
	}

	// ---------------------------------------------------------------- track

	static void Track(float startX, float endX)
	{
		// endX here is the far end of the ground, not the end trigger. With finishX -150 the
		// ground runs from 60 to -620, a length of 680 centred at -280.
		float length = startX - endX;
		float centreX = (startX + endX) / 2;

		// A box 1 tall centred at y = -0.5 puts the top of the ground at y = 0.
		GameObject ground = Obj("Ground", null, new Vector3(centreX, -0.5f, 0));
		ground.layer = groundLayer;
		Box(ground, Vector3.zero, new Vector3(length, 1, 30), false);
		Mesh(ground);

		// The lane-pick raycast hits this flat box on layer 8; its top is the ground surface.
		GameObject lanes = Obj("Lanes", null, new Vector3(centreX, -0.5f, 0));
		// The layer is set after Obj because a root object has no parent to copy one from. The box
		// spans z from -6 to 6, against 30 for the ground.
		lanes.layer = laneLayer;
		Box(lanes, Vector3.zero, new Vector3(length, 1, 12), false);

		// The side walls, at z = -9 and z = 9, are 4 tall and centred at y = 2, so they span the
		// height from 0 to 4. The end wall closes the far end of the ground.
		Wall("Wall Far", new Vector3(centreX, 2, -9), new Vector3(length, 4, 1));
		Wall("Wall Near", new Vector3(centreX, 2, 9), new Vector3(length, 4, 1));
		Wall("Wall End", new Vector3(endX, 2, 0), new Vector3(1, 4, 20));
	}

	static void Wall(string name, Vector3 position, Vector3 size)
	{
		GameObject wall = Obj(name, null, position);
		wall.tag = "Walls";
		Box(wall, Vector3.zero, size, false);
	}

	// ---------------------------------------------------------------- player

	static RFR_PlayerController Player()
	{
		GameObject bert = Obj("Bert", null, Vector3.zero);
		// LookRotation(Vector3.left) turns the local forward (+z) to face -x, the run direction.
		bert.transform.rotation = Quaternion.LookRotation(Vector3.left);

		GameObject model = Obj("Bert Model", bert, Vector3.zero);
		Renderer body = model.AddComponent<SkinnedMeshRenderer>();
		GameObject chest = Obj("Chest", model, new Vector3(0, 1.4f, 0));
		GameObject head = Obj("Head", chest, new Vector3(0, 0.6f, 0));
		GameObject hand = Obj("Hand", chest, new Vector3(0.5f, -0.2f, 0.4f));
		GameObject slamPoint = Obj("Slam Point", bert, new Vector3(0, 0, 1));

		CharacterController controller = bert.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		controller.radius = 0.5f;
		controller.height = 2;
		// The sphere, radius 0.8, reaches beyond the controller's radius of 0.5. Both are centred
		// 1 unit up.
		SphereCollider sphere = bert.AddComponent<SphereCollider>();
		sphere.center = new Vector3(0, 1, 0);
		sphere.radius = 0.8f;

		// The clips the animator, cutscenes and sound events name; the run cycles carry footsteps,
		// the falls a ground impact and the slam its dust.
		Animation animation = bert.AddComponent<Animation>();
		// Only idle becomes the default clip. The other clips are just added.
		animation.clip = Clip(animation, "idle_copy", 2, true);
		// For a looping walk of 1 second, the footsteps fall at 0.25 and 0.75, two per cycle.
		Clip(animation, "walk_copy", 1, true, 0.25f, "Footstep", 0.75f, "Footstep");
		Clip(animation, "jog_copy", 0.8f, true, 0.2f, "Footstep", 0.6f, "Footstep");
		Clip(animation, "run_copy", 0.6f, true, 0.15f, "Footstep", 0.45f, "Footstep");
		Clip(animation, "roll_copy", 0.8f, true);
		Clip(animation, "eating_copy", 1, true);
		Clip(animation, "barge_copy", 0.6f, false);
		Clip(animation, "stumbling_copy", 0.9f, false, 0.7f, "GroundImpact");
		Clip(animation, "pant_copy", 1.5f, true);
		Clip(animation, "fallDown_copy", 1, false, 0.6f, "GroundImpact");
		Clip(animation, "draggedOff_copy", 1, true);
		Clip(animation, "bodySlam_copy", 1.1f, false, 0.34f, "GroundImpact");
		Clip(animation, "beingShoved_copy", 0.3f, false);
		Clip(animation, "panic_copy", 2, false);

		// Effects: foot smoke and sparks follow the feet from their own holder; flames and slam dust
		// ride on Bert.
		GameObject feet = Obj("Bert Feet FX", null, Vector3.zero);
		ParticleSystem leftSmoke = Particles("Left Foot Smoke", feet, new Vector3(0, 0, 0.3f));
		ParticleSystem rightSmoke = Particles("Right Foot Smoke", feet, new Vector3(0, 0, -0.3f));
		ParticleSystem leftSparks = Particles("Left Foot Sparks", feet, new Vector3(0, 0, 0.3f));
		ParticleSystem rightSparks = Particles("Right Foot Sparks", feet, new Vector3(0, 0, -0.3f));
		ParticleSystem willGlow = Particles("Willpower Glow", bert, new Vector3(0, 1, 0));
		ParticleSystem greedGlow = Particles("Greed Glow", bert, new Vector3(0, 1, 0));
		ParticleSystem slamDust = Particles("Slam Dust", bert, Vector3.zero);
		ParticleSystem bargeDust = Particles("Barge Dust", bert, new Vector3(0, 1, 1));
		TrailRenderer trail = Obj("Willpower Trail", bert, new Vector3(0, 1, 0)).AddComponent<TrailRenderer>();
		trail.startWidth = 1;
		TrailRenderer fallbackTrail = Obj("Willpower Trail Fallback", bert, new Vector3(0, 1, 0)).AddComponent<TrailRenderer>();
		fallbackTrail.startWidth = 1;

		// Sounds, one object each.
		GameObject footsteps = Obj("Footsteps", bert, Vector3.zero);
		// The three footstep clips share one object. That object is what FootstepEvent is given,
		// along with the pitch and volume ranges.
		for (int i = 1; i <= 3; i++)
			Audio(footsteps, "Bert_Footstep" + i, 0.3f, 1);
		AudioSource impact = Audio(Obj("Ground Impact", bert, Vector3.zero), "Bert_GroundImpact", 0.5f, 1);
		AudioSource mmmm = Audio(Obj("Mmmm", bert, Vector3.zero), "Bert_Mmmm1", 1, 1);

		// The breath holder is also a root object. PositionAlign gets Bert's transform as its
		// parent transform below.
		GameObject breath = Obj("Bert Breath", null, Vector3.zero);
		GameObject puffing = Obj("Puffing", breath, Vector3.zero);
		AudioSource puffingLoop = Audio(puffing, "Bert_Puffing", 2, 1);
		Audio(Obj("Breathe Ins", breath, Vector3.zero), "Bert_BreatheIn", 0.5f, 1);
		Audio(Obj("Breathe Outs", breath, Vector3.zero), "Bert_BreatheOut", 0.5f, 1);

		RFR_PlayerController controllerScript = bert.AddComponent<RFR_PlayerController>();
		controllerScript.CamsSpeedMultiplier = 1;
		controllerScript.pushStrength = 50;
		controllerScript.turnSpeed = 100;
		controllerScript.bodySlamRadius = 2;
		controllerScript.bodySlamDuration = 0.5f;
		controllerScript.bodySlamTransform = slamPoint.transform;
		controllerScript.attachFood = hand.transform;

		RFR_PlayerAnimator animator = bert.AddComponent<RFR_PlayerAnimator>();
		animator.walkSpeed = 2;
		animator.jogSpeed = 5;
		animator.runSpeed = 8;
		animator.sprintSpeed = 12;
		animator.animIsolateTransformEating = chest.transform;

		RFR_ComboButton combo = bert.AddComponent<RFR_ComboButton>();
		combo.xPos = 0.5f;
		combo.yPos = 0.1f;
		combo.pixelOffset = 70;
		// Three empty combo boxes are set here; their contents are not set.
		combo.comboBoxes = new ComboBox[] { new ComboBox(), new ComboBox(), new ComboBox() };

		RFR_PlayerSpeedometer speedometer = bert.AddComponent<RFR_PlayerSpeedometer>();
		speedometer.barSpriteName = "Speedometer_Bar.png";
		speedometer.borderSpriteName = "Speedometer_Border.png";
		speedometer.barXPos = 0.03f;
		speedometer.barYPos = 0.05f;
		speedometer.borderXPos = 0.03f;
		speedometer.borderYPos = 0.05f;
		speedometer.speedMax = 100;

		PlayerSound sound = bert.AddComponent<PlayerSound>();
		sound.movingSound = Audio(Obj("Moving Sound", bert, Vector3.zero), "Bert_Go", 0.5f, 1);
		sound.rollingSound = Audio(Obj("Rolling Sound", bert, Vector3.zero), "Bert_Roll", 1, 1);
		sound.fallingOverSound = Audio(Obj("Falling Sound", bert, Vector3.zero), "Bert_Fall", 1, 1);
		sound.beingDraggedOffSound = Audio(Obj("Dragged Sound", bert, Vector3.zero), "Bert_Scream", 2, 1);
		sound.pantingSound = Audio(Obj("Panting Sound", bert, Vector3.zero), "Bert_Pant", 2, 1);
		sound.stumblingSound = Audio(Obj("Stumbling Sound", bert, Vector3.zero), "Bert_Stumble", 0.8f, 1);
		sound.bodyslamSound = Audio(Obj("Bodyslam Sound", bert, Vector3.zero), "Bert_Bodyslam", 1, 1);
		sound.bargingSound = Audio(Obj("Barging Sound", bert, Vector3.zero), "Bert_Barge", 0.6f, 1);
		sound.beingShovedSound = Audio(Obj("Shoved Sound", bert, Vector3.zero), "Bert_Oof", 0.4f, 1);
		sound.chargingSound = Audio(Obj("Charging Sound", bert, Vector3.zero), "Bert_Charge", 1.5f, 1);

		FootstepEvent footstep = bert.AddComponent<FootstepEvent>();
		footstep.footstepGameObject = footsteps;
		footstep.characterController = controller;
		footstep.lowerPitch = 0.8f;
		footstep.upperPitch = 1.3f;
		footstep.lowerVolume = 0.4f;
		footstep.upperVolume = 1;

		bert.AddComponent<GroundImpactEvent>().impactSoundGameObject = impact.gameObject;

		FXEvent fx = bert.AddComponent<FXEvent>();
		// slamDust is shared: it appears in this array and also as the greed effect on
		// FlameController.
		fx.particleSystem = new ParticleSystem[] { slamDust, bargeDust };

		BertsFeetFX feetFX = bert.AddComponent<BertsFeetFX>();
		feetFX.animation = animation;
		feetFX.player = controllerScript;
		feetFX.leftFootSmoke = leftSmoke;
		feetFX.rightFootSmoke = rightSmoke;
		feetFX.leftFootSparks = leftSparks;
		feetFX.rightFootSparks = rightSparks;
		feetFX.smokeSpeed = 60;
		feetFX.sparksSpeed = 90;

		ParticlePositioner positioner = bert.AddComponent<ParticlePositioner>();
		positioner.particleParent = feet.transform;
		positioner.offset = new Vector3(0, 0.1f, 0);

		BertsHeart heart = bert.AddComponent<BertsHeart>();
		heart.lowerPitch = 0.9f;
		heart.upperPitch = 1.3f;
		heart.heartDeltaRate = 2;
		heart.puffingThreshold = 60;
		heart.puffingGameObject = puffing;

		BertLookAtFood look = bert.AddComponent<BertLookAtFood>();
		look.BertsHead = head.transform;
		look.BertsChest = chest.transform;
		look.MmmmSound = mmmm;
		// The first entry reuses the Mmmm source's own clip, and two more clips are added.
		look.MmmmSounds = new AudioClip[] { mmmm.clip, new AudioClip("Bert_Mmmm2", 1), new AudioClip("Bert_Mmmm3", 1) };

		// The combo button reference is kept in the scene although the inspector hides it.
		FlameController flames = bert.AddComponent<FlameController>();
		flames.comboButton = combo;
		flames.gotWillPowerFX = willGlow;
		flames.usedWillPowerFX = trail;
		flames.fallbackUsedWillPowerFX = fallbackTrail;
		flames.gotGreedFX = greedGlow;
		flames.usedGreedFX = slamDust;

		bert.AddComponent<RFR_Edible>();
		bert.AddComponent<RFR_Shovable>();
		Shadow(bert, body, 1.5f);

		breath.AddComponent<PositionAlign>().parentTransform = bert.transform;
		PuffingController puff = breath.AddComponent<PuffingController>();
		puff.Bert = controllerScript;
		// Find looks the children up by the names given above, so renaming "Breathe Ins" or
		// "Breathe Outs" there makes these lookups fail.
		puff.breatheInsGameObject = breath.transform.Find("Breathe Ins").gameObject;
		puff.breatheOutsGameObject = breath.transform.Find("Breathe Outs").gameObject;
		puff.breatheLoop = puffingLoop;
		puff.BertMinSpeed = 0;
		puff.BertMaxSpeed = 10;
		puff.BreatheMinPitch = 0.9f;
		puff.BreatheMaxPitch = 1.4f;

		return controllerScript;
	}

	// ---------------------------------------------------------------- tiger and camera

	static void Tiger()
	{
		// The tiger starts 14 units behind Bert and faces -x. Its r_attach node, 1.8 along local
		// +z, sits at world x of about 12.2.
		GameObject tiger = Obj("Tiger", null, new Vector3(14, 0, 0));
		tiger.transform.rotation = Quaternion.LookRotation(Vector3.left);
		Renderer body = tiger.AddComponent<SkinnedMeshRenderer>();
		GameObject attach = Obj("r_attach", tiger, new Vector3(0, 0.5f, 1.8f));

		CharacterController controller = tiger.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		controller.radius = 1;
		controller.height = 2;

		Animation animation = tiger.AddComponent<Animation>();
		Clip(animation, "Tiger_idle", 2, true);
		Clip(animation, "Tiger_run", 0.6f, true);
		Clip(animation, "Tiger_pounce", 0.8f, false);
		Clip(animation, "Tiger_drag", 1, true);
		Clip(animation, "Tiger_fallOver", 1.5f, false);

		// The tiger's tuning values are set here; RFR_GameLevel also gets a tiger speed and rubber
		// band in Level.
		RFR_Tiger script = tiger.AddComponent<RFR_Tiger>();
		script.playerHeadStart = 1.5f;
		script.rubberBandDistance = 12;
		script.surgeStrength = 2;
		script.surgeDuration = 2;
		script.speedIncrease = 1;
		script.pushStrength = 75;
		script.bertAttachNode = attach.transform;

		tiger.AddComponent<RFR_BodySlammable>();
		TigerAnimator(tiger);

		RFR_TigerIcon icon = tiger.AddComponent<RFR_TigerIcon>();
		icon.fadeTime = 0.5f;
		icon.lowerScreenLimit = 0.2f;
		icon.upperScreenLimit = 0.8f;
		icon.spriteXOffset = 0.05f;
		icon.textPixelOffset = 40;
		icon.characterPixelOffset = 12;
		icon.TextYPixelOffset = 8;
		icon.fPixelOffset = 0;

		Shadow(tiger, body, 2);
	}

	static void TigerAnimator(GameObject tiger)
	{
		// Each name must match a clip added in Tiger. The cutscene reuses the idle clip.
		RFR_TigerAnimator animator = tiger.AddComponent<RFR_TigerAnimator>();
		animator.idleAnimation = "Tiger_idle";
		animator.runAnimation = "Tiger_run";
		animator.pounceAnimation = "Tiger_pounce";
		animator.dragAnimation = "Tiger_drag";
		animator.fallOverAnimation = "Tiger_fallOver";
		animator.cutsceneAnimation = "Tiger_idle";
	}

	static void Camera(RFR_PlayerController player)
	{
		// The shaker is a separate root object; the camera controller receives only its transform.
		GameObject shaker = Obj("Camera Shaker", null, Vector3.zero);
		shaker.AddComponent<CameraShakerController>();

		// Yaw 180 points the camera along -z from z = 24, toward the track, and pitch 25 tilts it
		// down from its height of 18.
		GameObject camera = Obj("Main Camera", null, new Vector3(0, 18, 24));
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(25, 180, 0);
		Camera lens = camera.AddComponent<Camera>();
		lens.fieldOfView = 45;
		lens.nearClipPlane = 0.3f;
		lens.farClipPlane = 500;

		RFR_CameraController controller = camera.AddComponent<RFR_CameraController>();
		controller.cameraShaker = shaker.transform;
		controller.cameraXRotation = 0;
		controller.cameraYRotation = 0;
		controller.cameraZRotation = -37;
		controller.cameraMinDistance = 30;
		controller.cameraMaxDistance = 35;
		controller.playerXOffsetMinimum = -2;
		controller.playerMovementEffectStrength = 0.6f;
	}

	// ---------------------------------------------------------------- things on the track

	static void Food(string name, int calories, Vector3 position)
	{
		GameObject food = Obj("Food " + name, null, position);
		// A 1-unit trigger box on the food itself.
		Box(food, Vector3.zero, Vector3.one, true);
		Mesh(food);

		RFR_Food script = food.AddComponent<RFR_Food>();
		script.foodName = name;
		script.calories = calories;
		script.attractRadius = 8;
		script.attractStrength = 4;
		script.eatingTime = 1.5f;
		script.positionOffset = Vector3.zero;
		script.rotationOffset = Vector3.zero;
		script.scaleWhileEating = new Vector3(0.5f, 0.5f, 0.5f);
		script.aromaParticle = Particles("Aroma", food, Vector3.zero);
		script.desireParticle = Particles("Desire", food, new Vector3(0, 1, 0));
		script.eatingParticle = Particles("Crumbs", food, Vector3.zero);
		script.eatingSound = Audio(Obj("Eating Sound", food, Vector3.zero), "Bert_Eating", 1.5f, 1);

		// The food icon's own trigger lies ahead of the food, so the icon shows the food coming.
		GameObject icon = Obj("Food Icon", food, Vector3.zero);
		// The icon is a child of the unrotated food, so its box centre lies 35 units toward +x,
		// the side Bert comes from. For food at -25 the box spans x -5 to 25.
		Box(icon, new Vector3(35, 0, 0), new Vector3(30, 4, 30), true);
		icon.AddComponent<RFR_FoodSprite>().foodIcon = "FoodIcon_" + name + ".png";
	}

	static void OldLady(Vector3 position)
	{
		// She walks toward the hero, slightly across the lanes, once he reaches her start trigger.
		GameObject lady = Obj("Old Lady", null, position);
		// Facing (1, 0, -0.3) points her mostly along +x, toward Bert, drifting toward -z.
		lady.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, -0.3f));

		GameObject model = Obj("Old Lady Model", lady, Vector3.zero);
		model.AddComponent<SkinnedMeshRenderer>();
		Animation animation = model.AddComponent<Animation>();
		AnimationClip walk = Clip(animation, "oldLady_walk", 1, true);
		AnimationClip chase = Clip(animation, "oldLady_run", 0.7f, true);
		AnimationClip fall = Clip(animation, "oldLady_fallDown", 1.2f, false);
		AnimationClip wack = Clip(animation, "oldLady_wack", 1, false);

		CharacterController controller = lady.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		controller.radius = 0.5f;
		controller.height = 2;
		// Kinematic, so that Bert feels her (swat or squash) without physics moving her.
		lady.AddComponent<Rigidbody>().isKinematic = true;

		// Her handbag, held at her side: it reaches Bert only once she is already on him, so the
		// swing lands while she swats.
		GameObject handbag = Obj("Handbag", lady, new Vector3(0, 1, -0.3f));
		SphereCollider bag = handbag.AddComponent<SphereCollider>();
		bag.radius = 0.3f;
		bag.isTrigger = true;
		Rigidbody bagBody = handbag.AddComponent<Rigidbody>();
		bagBody.isKinematic = true;
		RFR_BertCollider bertCollider = handbag.AddComponent<RFR_BertCollider>();

		GameObject steps = Obj("Old Lady Steps", lady, Vector3.zero);
		// The steps source plays at 0.8 volume; its object is later handed to RFR_OldLady.
		Audio(steps, "OldLady_Steps", 1, 0.8f);

		RFR_OldLady script = lady.AddComponent<RFR_OldLady>();
		script.speed = 3;
		script.strength = 60;
		script.turnSpeed = 45;
		script.rubberBand = 0;
		script.obstacleDetectionDistance = 3;
		script.obstacleTurningStrength = 1;
		script.walkingAnimation = walk;
		script.chasingAnimation = chase;
		script.fallingAnimation = fall;
		script.wackingAnimation = wack;
		script.bertCollider = bertCollider;
		script.wackRigidBody = bagBody;
		script.walkingAudioGameObject = steps;
		lady.AddComponent<RFR_Squashable>();

		// The start trigger spans the track 18 units before her.
		GameObject trigger = Obj("Start Trigger", lady, Vector3.zero);
		// The world position is set after parenting, so it ignores her rotation. The -position.z
		// term centres the trigger on z = 0. For her start at (-70, 0, 2) the trigger lands at
		// (-52, 0, 0).
		trigger.transform.position = position + new Vector3(18, 0, -position.z);
		Box(trigger, new Vector3(0, 2, 0), new Vector3(2, 6, 18), true);
		trigger.AddComponent<RFR_StartTrigger>();
	}

	static void Crowd(int index, Vector3 position)
	{
		GameObject person = Obj("Crowd " + index, null, position);
		// Like Bert, each person faces -x.
		person.transform.rotation = Quaternion.LookRotation(Vector3.left);

		GameObject model = Obj("Crowd Model", person, Vector3.zero);
		Renderer body = Mesh(model);
		Renderer hat = Mesh(Obj("Hat", model, new Vector3(0, 2, 0)));
		Animation animation = model.AddComponent<Animation>();
		AnimationClip walk = Clip(animation, "crowd_walk", 1, true);
		AnimationClip run = Clip(animation, "crowd_run", 0.6f, true);

		CharacterController controller = person.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		controller.radius = 0.5f;
		controller.height = 2;

		RFR_Crowd crowd = person.AddComponent<RFR_Crowd>();
		crowd.walkSpeed = 1.5f;
		crowd.speed = 9;
		crowd.speedRange = 0.4f;
		crowd.turnSpeed = 90;
		crowd.agility = 0.1f;
		crowd.strength = 60;
		crowd.obstacleDetectionDistance = 5;
		crowd.waitingStateAnimation = walk;
		crowd.chasingStateAnimation = run;

		RFR_MeshRandomiser randomiser = person.AddComponent<RFR_MeshRandomiser>();
		randomiser.baseRenderer = body;
		// The randomiser gets three body materials and an optional hat with two material variants.
		randomiser.overrideMaterials = new Material[] { new Material("Crowd_Red"), new Material("Crowd_Blue"), new Material("Crowd_Green") };
		OptionalMesh hatMesh = new OptionalMesh();
		hatMesh.mesh = hat;
		hatMesh.materialVariants = new Material[] { new Material("Hat_Brown"), new Material("Hat_Black") };
		randomiser.optionalSubobjects = new OptionalMesh[] { hatMesh };
	}

	static void Crate(Vector3 position)
	{
		// The pieces that replace a crate when it is smashed.
		GameObject fragments = Engine.CreateTemplate("Crate Fragments");
		for (int i = 0; i < 4; i++)
		{
			// i % 2 picks x and i / 2 picks z, giving a 2 by 2 grid of 0.7 cubes at ±0.35, centred
			// 0.75 up.
			GameObject piece = Obj("Piece " + i, fragments, new Vector3((i % 2) * 0.7f - 0.35f, 0.75f, (i / 2) * 0.7f - 0.35f));
			Box(piece, Vector3.zero, new Vector3(0.7f, 0.7f, 0.7f), false);
			Mesh(piece);
			piece.AddComponent<Rigidbody>();
			piece.AddComponent<RFR_FragKiller>();
		}

		GameObject crate = Obj("Crate", null, position);
		// Centring the 1.5 box at y = 0.75 rests its bottom at the crate's origin, on the ground
		// surface.
		Box(crate, new Vector3(0, 0.75f, 0), new Vector3(1.5f, 1.5f, 1.5f), false);
		Mesh(crate);
		crate.AddComponent<Rigidbody>();
		GameObject holder = Obj("Splinter Holder", crate, new Vector3(0, 0.75f, 0));
		RFR_Fraggable fraggable = crate.AddComponent<RFR_Fraggable>();
		fraggable.fragObject = fragments.transform;
		fraggable.particleSystem = Particles("Splinters", holder, Vector3.zero);
	}

	static void TriggerMessage(string message, float x)
	{
		GameObject trigger = Obj("Trigger Message", null, new Vector3(x, 0, 0));
		// Centred at y = 2 with height 6, the trigger spans y -1 to 5. Its 18 units of z reach
		// from wall to wall.
		Box(trigger, new Vector3(0, 2, 0), new Vector3(2, 6, 18), true);
		TriggerMessager messager = trigger.AddComponent<TriggerMessager>();
		messager.message = message;
		messager.messageLength = 3;
	}

	static void Finish(float x)
	{
		GameObject line = Obj("Finish Line", null, new Vector3(x, 0, 0));
		BoxCollider box = Box(line, new Vector3(0, 2, 0), new Vector3(1, 6, 18), true);
		// The same BoxCollider that Box created is passed to the finish-line script.
		line.AddComponent<RFR_Finishline>().boxCollider = box;
		Mesh(line);
	}

	static void FatGuy(Vector3 position)
	{
		GameObject fatGuy = Obj("Fat Guy", null, position);
		// LookRotation(Vector3.forward) leaves him facing +z, across the track, 10 units past the
		// finish.
		fatGuy.transform.rotation = Quaternion.LookRotation(Vector3.forward);

		GameObject model = Obj("Fat Guy Model", fatGuy, Vector3.zero);
		Renderer body = model.AddComponent<SkinnedMeshRenderer>();
		Animation animation = model.AddComponent<Animation>();
		AnimationClip walk = Clip(animation, "fatGuyWalk_copy", 1, true);
		AnimationClip jog = Clip(animation, "fatGuyJog_copy", 0.8f, true);
		AnimationClip run = Clip(animation, "fatGuyRun_copy", 0.6f, true);
		AnimationClip eating = Clip(animation, "fatGuyEating_copy", 2, true);
		AnimationClip dragged = Clip(animation, "fatGuyDraggedOff_copy", 1, true);
		AnimationClip fall = Clip(animation, "fatGuyFallDown_copy", 1, false);
		AnimationClip panic = Clip(animation, "fatGuyPanic_copy", 1.5f, false);
		GameObject hand = Obj("Fat Guy Hand", model, new Vector3(0.6f, 1.3f, 0.5f));

		CharacterController controller = fatGuy.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1.2f, 0);
		controller.radius = 1;
		controller.height = 2.4f;

		fatGuy.AddComponent<RFR_Edible>();
		RFR_FatGuy script = fatGuy.AddComponent<RFR_FatGuy>();
		script.turnSpeed = 90;
		script.pushStrength = 20;

		RFR_FatGuyAnimator animator = fatGuy.AddComponent<RFR_FatGuyAnimator>();
		animator.walkSpeed = 1.5f;
		animator.jogSpeed = 3;
		animator.runSpeed = 5;
		animator.sprintSpeed = 8;
		animator.walkAnim = walk;
		animator.jogAnim = jog;
		animator.runAnim = run;
		animator.eatingAnim = eating;
		animator.draggedOffAnim = dragged;
		animator.fallDownAnim = fall;
		animator.panicAnim = panic;

		FatGuyFoodSpawner spawner = fatGuy.AddComponent<FatGuyFoodSpawner>();
		spawner.attachTransform = hand.transform;
		// The burger keeps its rotation, and the drumstick turns 90 degrees about z. Both sit 0.1
		// above the hand.
		spawner.food = new FoodAttachData[] { HeldFood("Fat Guy Burger", Vector3.zero), HeldFood("Fat Guy Drumstick", new Vector3(0, 0, 90)) };

		Shadow(fatGuy, body, 2.5f);
	}

	static FoodAttachData HeldFood(string name, Vector3 rotation)
	{
		// Each held food is a template of its own with only a mesh renderer.
		GameObject food = Engine.CreateTemplate(name);
		Mesh(food);
		FoodAttachData data = new FoodAttachData();
		data.foodPrefab = food.transform;
		data.positionOffset = new Vector3(0, 0.1f, 0);
		data.rotationOffset = rotation;
		return data;
	}

	static void EndTrigger(float x)
	{
		GameObject end = Obj("End Of Level", null, new Vector3(x, 0, 0));
		Box(end, new Vector3(0, 2, 0), new Vector3(2, 6, 18), true);
		end.AddComponent<EndOfLevelTrigger>();
	}

	static void Roar()
	{
		GameObject roar = Obj("Tiger Roar", null, Vector3.zero);
		// The roar picture is a 512 by 256 texture. Host.Look lists enabled GUITextures by object
		// name.
		roar.AddComponent<GUITexture>().texture = new Texture2D(512, 256);
		RFR_RoarController controller = roar.AddComponent<RFR_RoarController>();
		controller.width = 0.5f;
		controller.position = new Vector2(0.25f, 0.55f);
	}

	// ---------------------------------------------------------------- the level and its prefabs

	static void Level(int levelId)
	{
		// Built as a prefab and instantiated, so that its Awake, which spawns the prefabs and finds
		// the player, tiger and camera, sees the inspector values as a loaded scene would.
		GameObject level = Engine.CreateTemplate("Game Level");
		// Integer division gives one track per chapter of 12: levels 0-11 get Music_Level1, 12-23
		// Music_Level2 and 24-35 Music_Level3.
		AudioSource music = Audio(level, "Music_Level" + (levelId / 12 + 1), 120, 0.8f);

		RFR_GameLevel script = level.AddComponent<RFR_GameLevel>();
		script.tigerSpeed = 5;
		script.tigerRubberBand = 0.5f;
		script.fatguySpeed = 6;
		script.silverStarDistance = 12;
		script.goldStarDistance = 20;
		script.levelMusic = music;
		script.isBargingEnabled = true;
		script.isRollingEnabled = true;
		script.shadowCachePrefab = ShadowCachePrefab();
		script.loseSummaryPrefab = LoseSummaryPrefab();
		script.messageBoxPrefab = Scenes.MessageBoxTemplate();
		script.levelSummaryPrefab = LevelSummaryPrefab();
		script.pauseMenuPrefab = PauseMenuPrefab();
		script.queueMessagerPrefab = QueueMessagerPrefab();
		// Only the first level (levelId 0) gets the intro cutscene and tutorial. Every other level
		// gets the level intro and no tutorial.
		script.cutscenePrefab = levelId == 0 ? IntroCutscenePrefab() : LevelIntroPrefab();
		script.tutorialPrefab = levelId == 0 ? TutorialPrefab() : null;

		((GameObject)Object.Instantiate(level)).name = "Game Level";
	}

	static GameObject ShadowCachePrefab()
	{
		GameObject shadow = Engine.CreateTemplate("Drop Shadow");
		Mesh(shadow);

		GameObject cache = Engine.CreateTemplate("Drop Shadow Cache");
		RFR_DropShadowCache script = cache.AddComponent<RFR_DropShadowCache>();
		// "Ground" is the name Host.Setup gives layer 11, which is the layer of the ground object
		// built in Track.
		script.collisionLayerName = "Ground";
		script.downwardsCastDistance = 50;
		script.verticalBias = 0.05f;
		script.shadowObject = shadow;
		return cache;
	}

	static GameObject LoseSummaryPrefab()
	{
		GameObject summary = Engine.CreateTemplate("Lose Summary");
		Audio(summary, "Music_Lose", 8, 0.8f);
		LevelSummaryComments comments = summary.AddComponent<LevelSummaryComments>();
		// Lose comments have empty headings.
		comments.comments = new Comment[]
		{
			Comment("", "The tiger got Bert! Tap faster to keep ahead of it."),
			Comment("", "Dinner time for the tiger. Keep tapping to keep Bert running."),
			Comment("", "Bert stopped for a breather. The tiger did not."),
		};
		comments.easyModeComments = new Comment[] { Comment("", "Even in easy mode the tiger is hungry.") };

		LoseSummary script = summary.AddComponent<LoseSummary>();
		script.buttonsYPos = 0.75f;
		script.buttonsXOffset = 0.15f;
		script.musicFadeTime = 1;
		return summary;
	}

	static GameObject LevelSummaryPrefab()
	{
		GameObject summary = Engine.CreateTemplate("Level Summary");
		AudioSource music = Audio(Obj("Summary Music", summary, Vector3.zero), "Music_Summary", 20, 1);
		AudioSource soundFX = Audio(Obj("Summary Sounds", summary, Vector3.zero), "Summary_Tick", 0.1f, 1);

		LevelSummaryComments comments = summary.AddComponent<LevelSummaryComments>();
		comments.comments = new Comment[]
		{
			Comment("Level complete!", "Bert outran the tiger. The fat guy was not so lucky."),
			Comment("Phew!", "Bert made it, with the tiger right behind."),
			Comment("", "Another day, another tiger escaped."),
		};
		comments.easyModeComments = new Comment[] { Comment("Easy does it", "Bert escaped, in easy mode.") };

		RFR_LevelSummary script = summary.AddComponent<RFR_LevelSummary>();
		script.music = music;
		script.soundFX = soundFX;
		script.levelSummaryComments = comments;
		script.scoreCounterAudio = new AudioClip("Summary_Tick", 0.1f);
		script.scoreCounterVolume = 0.6f;
		script.starRevealAudio = new AudioClip("Summary_StarReveal", 1);
		script.starRevealVolume = 1;
		script.starBurstAudio = new AudioClip("Summary_StarBurst", 1);
		script.starBurstVolume = 1;
		script.musicFadeTime = 0.5f;
		script.scoreCounterIncrement = 10;
		script.starAnimateScale = 3;
		script.starAnimatePosition = Vector3.zero;
		script.starAnimateTime = 1;
		script.numberOfFxStars = 8;
		script.FxStarMovement = 50;
		script.FxStarMovementTime = 1.5f;
		script.caloriesBurntWithEachStep = 2;
		script.poundsPerCalorie = 0.01f;

		// These fields hold sprite file names as strings, not loaded textures.
		script.angelTexture = "Combo_Angel.png";
		script.devilTexture = "Combo_Devil.png";
		script.mainMenuTexture = "Button_Menu.png";
		script.mainMenuHighlightTexture = "Button_Menu_pressed.png";
		script.retryTexture = "Button_Retry.png";
		script.retryHighlightTexture = "Button_Retry_pressed.png";
		script.keepPlayingTexture = "Button_Next.png";
		script.keepPlayingHighlightTexture = "Button_Next_pressed.png";
		script.goldTexture = "Medal_Gold.png";
		script.silverTexture = "Medal_Silver.png";
		script.bronzeTexture = "Medal_Bronze.png";
		script.lightningTexture = "Medal_Lightning.png";
		script.littleGoldTexture = "Medal_Gold_small.png";
		script.littleSilverTexture = "Medal_Silver_small.png";
		script.littleBronzeTexture = "Medal_Bronze_small.png";
		script.littleLightningTexture = "Medal_Lightning_small.png";
		script.ribbonTexture = "Summary_Ribbon.png";
		script.bertTexture = "Summary_Bert.png";
		script.tigerTexture = "Summary_Tiger.png";
		script.scalesTexture = "Summary_Scales.png";
		script.comicsTexture = "Button_Comics.png";
		script.comicsHighlightTexture = "Button_Comics_pressed.png";

		script.unlockedLevelMessage = "New level unlocked!";
		script.newHighScoreMessage = "New high score!";
		script.unlockedComicMessage = "New comic unlocked!";
		script.unlockedChapterMessage = "New chapter unlocked!";
		script.newChapterHighScore = "New chapter high score!";

		script.backgroundSpriteXPos = 0.5f;
		script.backgroundSpriteYPos = 0.4f;
		script.ribbonYPos = 0.3f;
		script.scalesYPos = 0.6f;
		script.buttonYPos = 0.85f;
		script.buttonInset = 200;
		script.medalYOffset = 0;
		script.angelOrDevilYOffset = 0;
		script.weightlossYOffset = 40;
		script.escapedByYOffset = 0;
		script.bertXOffset = -200;
		script.bertYOffset = -32;
		script.tigerXOffset = 136;
		script.tigerYOffset = -32;
		script.suffixScale = 0.6f;

		script.weightlossText = "Weight lost: ";
		script.weightgainText = "Weight gained: ";
		script.weightSuffixText = " lb";
		script.distanceSuffixText = " ft";
		script.bertLostWeightMessages = new string[] { "Bert burnt off more than he ate.", "Bert is a little lighter." };
		script.bertGainedWeightMessages = new string[] { "Bert ate more than he burnt off.", "Bert is a little heavier." };
		return summary;
	}

	static GameObject PauseMenuPrefab()
	{
		GameObject menu = Engine.CreateTemplate("Pause Menu");
		RFR_PauseMenu script = menu.AddComponent<RFR_PauseMenu>();
		script.pauseTexture = "Button_Pause.png";
		script.pauseHighlightTexture = "Button_Pause_pressed.png";
		script.resumeGameTexture = "Button_Resume.png";
		script.mainMenuTexture = "Button_Menu.png";
		script.mainMenuHighlightTexture = "Button_Menu_pressed.png";
		script.restartTexture = "Button_Retry.png";
		script.restartHighlightTexture = "Button_Retry_pressed.png";
		script.muteTexture = "Button_Audio.png";
		script.muteHighlightTexture = "Button_Audio_pressed.png";
		script.unMuteTexture = "Button_Mute.png";
		script.musicMuteTexture = "Button_Music.png";
		script.musicMuteHighlighTexture = "Button_Music_pressed.png";
		script.musicMuteSelectedTexture = "Button_Music_mute.png";
		script.pausedTexture = "Paused.png";
		script.buttonY = 0.08f;
		script.pauseX = 0.06f;
		script.buttonSpacingX = 90;
		script.mainMenuX = 0.7f;
		script.muteX = 0.6f;
		script.restartX = 0.94f;
		return menu;
	}

	static GameObject QueueMessagerPrefab()
	{
		GameObject messager = Engine.CreateTemplate("Queue Messager");
		QueueMessager script = messager.AddComponent<QueueMessager>();
		script.backgroundTexture = "QueueMessage_Background.png";
		script.audioSource = Audio(messager, "Message_Ping", 0.5f, 1);
		script.messageDisplayTime = 2.5f;
		script.fadeTime = 0.5f;
		script.MessageY = 0.45f;
		script.messageHeight = 50;
		return messager;
	}

	static GameObject IntroCutscenePrefab()
	{
		GameObject cutscene = Engine.CreateTemplate("Intro Cutscene");
		IntroCutscene script = cutscene.AddComponent<IntroCutscene>();
		script.music = Audio(cutscene, "Music_Intro", 30, 0.8f);
		script.introPlayerWalkDistance = -10;
		script.introPlayerWalkTime = 10;
		script.introCameraPanDistance = -50;
		script.introCameraPanTime = 8;
		script.tigerTargetOffset = 10;
		script.timeUntilInterruptable = 1.5f;
		return cutscene;
	}

	static GameObject LevelIntroPrefab()
	{
		GameObject cutscene = Engine.CreateTemplate("Level Intro");
		cutscene.AddComponent<LevelIntro>().bertsPantingAudio = new AudioClip("Bert_Pant", 3);
		return cutscene;
	}

	static GameObject TutorialPrefab()
	{
		GameObject tutorial = Engine.CreateTemplate("Tutorial");
		tutorial.AddComponent<GUITexture>().texture = new Texture2D(1024, 768);
		tutorial.AddComponent<TutorialScreen>().width = 1;
		return tutorial;
	}

	static Comment Comment(string heading, string text)
	{
		Comment comment = new Comment();
		comment.heading = heading;
		comment.comment = text;
		return comment;
	}

	// ---------------------------------------------------------------- building blocks

	static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// The layer is copied before parenting, so children of a layered parent share that
			// layer.
			go.layer = parent.layer;
			go.transform.parent = parent.transform;
		}
		// Setting the position after parenting makes it relative to the parent. With no parent it
		// is a world position.
		go.transform.localPosition = localPosition;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = isTrigger;
		return box;
	}

	static Renderer Mesh(GameObject go)
	{
		return go.AddComponent<MeshRenderer>();
	}

	static ParticleSystem Particles(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent, localPosition);
		Mesh(go);
		// Each particle system gets its own child object with a mesh renderer.
		return go.AddComponent<ParticleSystem>();
	}

	static AudioSource Audio(GameObject go, string clip, float length, float volume)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		// playOnAwake is off, so no source plays just because its object is created.
		source.playOnAwake = false;
		source.clip = new AudioClip(clip, length);
		source.volume = volume;
		return source;
	}

	// Adds a clip; events come as pairs of time and function name.
	static AnimationClip Clip(Animation animation, string name, float length, bool loop, params object[] events)
	{
		AnimationClip clip = new AnimationClip(name, length, loop);
		// Reads (time, name) pairs. A trailing odd element is ignored. Times must be float values
		// such as 0.7f, because unboxing an int or double to float throws.
		for (int i = 0; i + 1 < events.Length; i += 2)
			clip.AddEvent((float)events[i], (string)events[i + 1]);
		animation.AddClip(clip, name);
		return clip;
	}

	static void Shadow(GameObject caster, Renderer casterRenderer, float scale)
	{
		DropShadowInfo info = new DropShadowInfo();
		info.shadowCasterTransform = caster.transform;
		info.scale = scale;
		RFR_DropShadow shadow = caster.AddComponent<RFR_DropShadow>();
		shadow.shadowCasterRenderer = casterRenderer;
		// Each caster gets a single shadow entry, scaled by the given size: 1.5 for Bert, 2 for
		// the tiger and 2.5 for the fat guy.
		shadow.dropShadowInfos = new DropShadowInfo[] { info };
	}
}
